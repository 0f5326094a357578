/*
 * Draws a Unity IMGUI debug window of synchronization statistics. It plots line graphs over the
 * core's ring buffer of per-frame stats and prints a column of current values, offline,
 * command-repeat and checksum indicators, and Photon traffic and health figures. Core must be
 * assigned before Start runs, because Start reads the buffer size to compute the spacing between
 * samples. StatsWindow is the window callback that lays everything out on each GUI pass. Entries
 * in m_StatsUI, keyed by stat name, decide how a raw ssValue becomes the number that is plotted or
 * printed, and FPSCalc supplies the frame rate shown under "fps".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using SimpleSync;

namespace SimpleSync{
public class SimpleSyncStats : MonoBehaviour {

	
    /// <summary>
    /// Chooses which part of an ssValue StatsUI.GetValue reports: the raw value, its average, or
    /// its count.
    /// </summary>
    public enum ValueType{
        VALUE,
        AVG,
        COUNT
    }

    /// <summary>
    /// Display settings for one stat key: label, color, graph ceiling and which ValueType to read.
    /// </summary>
    private class StatsUI {
        public Color m_Color;
        public float m_MaxValue;
        public ValueType m_Type;
        public string m_Description;

        public StatsUI(string _description, Color _color, float _maxValue, ValueType _type) {
            m_Description = _description;
            m_Color = _color;
            m_MaxValue = _maxValue;
            m_Type = _type;
        }

        /// <summary>
        /// The result starts as m_Value, so any type not matched below falls back to the raw value;
        /// COUNT converts the integer count to float.
        /// </summary>
        public float GetValue(ssValue _info) {
            float result = _info.m_Value;
            if (m_Type == ValueType.VALUE) {
                result = _info.m_Value;
            } else if (m_Type == ValueType.AVG) {
                result = _info.average();
            } else if (m_Type == ValueType.COUNT) {
                result = (float)_info.m_Count;
            }
            return result;
        }
    }
    [NonSerialized]
	public bool m_StatsWindowOn = false;
    [NonSerialized]
	public bool m_HealthStatsVisible = false;

	[NonSerialized]
	public bool m_TrafficStatsOn = false;
    [NonSerialized]
	public bool m_ButtonsOn = false;

	/// <summary>
	/// The toggles in TrafficStatsWindow read and write these three fields, not the m_-prefixed
	/// fields above.
	/// </summary>
	public bool trafficStatsOn;
	public bool buttonsOn;
	public bool healthStatsVisible;

	
	[NonSerialized]
	public Rect m_StatsRect = new Rect(0, 100, 200, 50);

	[NonSerialized]
	public int m_WindowId = 200;

	public bool statsOn = true;

	private Texture2D m_BgTexture;
	
	/// <summary>
	/// Offset of the graph area inside the window; the background, the axis and every plotted point
	/// are shifted by it.
	/// </summary>
	public Vector2 m_Line_offset = new Vector2(0, 20);
	private static Color COLOR_GREEN = new Color(0.0f, 0.6f, 0);
    private static Color COLOR_YELLOW = new Color(1, 0.549f, 0);
	
    public int m_Width = 200;
	public int m_Height = 200;
	public int m_MarginLeft = 0;
	public int m_MarginRight = 20;
	/// <summary>
	/// Width of the text column to the right of the graph; it is also added to the background width
	/// so the panel covers the text.
	/// </summary>
	private int m_GlobalTextWidth = 180;

	[HideInInspector]
	internal SimpleSyncCore m_Core;
	
	/// <summary>
	/// Filled in Start; DrawLine and DrawGlobalInfo index it directly, so a key missing here throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<string, StatsUI> m_StatsUI = new Dictionary<string, StatsUI>();
	/// <summary>
	/// Reused holders that let "players" and "fps", which are not in the global stats, go through
	/// the same StatsUI.GetValue path.
	/// </summary>
	private ssValue m_PlayerStatsInfo = new ssValue();
	private ssValue m_FpsStatsInfo = new ssValue();
	
	/// <summary>
	/// Horizontal pixel distance between consecutive samples in DrawLine.
	/// </summary>
	private float m_BarWidth;
	private Vector2 m_AxisFrom;
	private Vector2 m_AxisTo;
	private Vector2 m_BaseVector;
	private Vector2 m_NewPos;

	private Rect m_ReusableRect;
	
	private int m_FrameCount;
	private float m_ElapsedTime;
	private double m_FrameRate;
	
	/// <summary>
	/// Lays out the section toggles, Photon message totals and per-second averages, the
	/// master/client role, and the optional buttons, traffic and health sections. It can also write
	/// everything to the log.
	/// </summary>
	public void TrafficStatsWindow() {
        bool statsToLog = false;
         
        // traffic stats
        TrafficStatsGameLevel trafficGameStats = PhotonNetwork.networkingPeer.TrafficStatsGameLevel;
        // Converts elapsed milliseconds to whole seconds with integer division, so anything under
        // one second becomes 0 and is clamped to 1. For example, 2500 ms gives 2, and 10000
        // outgoing messages then show as 5000 per second.
        long trafficStatsElapsedMs = PhotonNetwork.networkingPeer.TrafficStatsElapsedMs / 1000;
        if (trafficStatsElapsedMs == 0) trafficStatsElapsedMs = 1;  // avoid division by zero

        GUILayout.BeginHorizontal();
        buttonsOn = GUILayout.Toggle(buttonsOn, "buttons");
        healthStatsVisible = GUILayout.Toggle(healthStatsVisible, "health");
        trafficStatsOn = GUILayout.Toggle(trafficStatsOn, "traffic");
        GUILayout.EndHorizontal();
        GUI.contentColor = Color.black;
        string trafficString1 = string.Format("Out {0,4} | In {1,4} | Sum {2,4}", trafficGameStats.TotalOutgoingMessageCount, trafficGameStats.TotalIncomingMessageCount, trafficGameStats.TotalMessageCount);
        string trafficString2 = string.Format("{0}sec average:", trafficStatsElapsedMs);
        string trafficString3 = string.Format("Out {0,4} | In {1,4} | Sum {2,4}", trafficGameStats.TotalOutgoingMessageCount / trafficStatsElapsedMs, trafficGameStats.TotalIncomingMessageCount / trafficStatsElapsedMs, trafficGameStats.TotalMessageCount / trafficStatsElapsedMs);
            
        GUILayout.Label(trafficString1);
        GUILayout.Label(trafficString2);
        GUILayout.Label(trafficString3);

        SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager();
        GUILayout.Label("PLAYER TYPE:" + (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().isMaster()?"MASTER":"CLIENT") );

        // buttons
		if (buttonsOn)
		{
			GUILayout.BeginHorizontal();
            this.statsOn = GUILayout.Toggle(this.statsOn, "stats on");
			// Reset clears Photon's counters and switches collection back on, so totals and
			// averages restart from zero.
			if (GUILayout.Button("Reset"))
			{
				PhotonNetwork.networkingPeer.TrafficStatsReset();
				PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
			}
			// True only on the GUI pass in which the button is clicked; the strings are logged at
			// the end, and sections that are off contribute empty strings.
			statsToLog = GUILayout.Button("To Log");
			GUILayout.EndHorizontal();
		}

        string incomingTraffic = string.Empty;
        string outgoingTraffic = string.Empty;

        // traffic stats
        if (this.trafficStatsOn)
        {
            GUILayout.Box("Traffic Stats");
            incomingTraffic = "Incoming: \n"+ PhotonNetwork.networkingPeer.TrafficStatsIncoming.ToString();
            outgoingTraffic = "Outgoing: \n" + PhotonNetwork.networkingPeer.TrafficStatsOutgoing.ToString();
            

            GUILayout.Label(incomingTraffic);
            GUILayout.Label(outgoingTraffic);
        }

        // health stats
        string lastOpString = "";
        if (healthStatsVisible) {
            GUILayout.Box("Health Stats");
            // The first three placeholders are arguments 6 to 8 (ping, variance, resends), so
            // argument order and display order differ.
            lastOpString = string.Format("ping: {6}[+/-{7}]ms resent:{8} \n\nmax ms between\nsend: {0,4} \ndispatch: {1,4} \n\nlongest dispatch for: \nev({3}):{2,3}ms \nop({5}):{4,3}ms",
                trafficGameStats.LongestDeltaBetweenSending,
                trafficGameStats.LongestDeltaBetweenDispatching,
                trafficGameStats.LongestEventCallback,
                trafficGameStats.LongestEventCallbackCode,
                trafficGameStats.LongestOpResponseCallback,
                trafficGameStats.LongestOpResponseCallbackOpCode,

                PhotonNetwork.networkingPeer.RoundTripTime,
                PhotonNetwork.networkingPeer.RoundTripTimeVariance,
                PhotonNetwork.networkingPeer.ResentReliableCommands);

            GUILayout.Label(lastOpString);
        }
        if (statsToLog)
        {
            Debug.Log(string.Format("{0}\n{1}\n{2}\n{3}\n{4}\n{5}", trafficString1, trafficString2, trafficString3, incomingTraffic, outgoingTraffic, lastOpString));
        }

        if(GUI.changed) {
            m_StatsRect.height = 100;
        }
    }


	public SimpleSyncCore Core {
		set{
			m_Core = value;
		}
	}
	
	/// <summary>
	/// Needs m_Core set and a buffer size above 2, because the divisor is size minus 2. The
	/// division is between ints and is truncated before it is stored: a width of 200, margin 0 and
	/// size 52 give 4.
	/// </summary>
	public void Start() {
        // calculate bar width
		m_BarWidth = (m_Width - m_MarginLeft)/(m_Core.m_CompoundStats.m_BufferStats.m_Size-2);
		
		// A 1x1 white texture that is stretched over the graph area and tinted by GUI.color when
		// it is drawn.
		m_BgTexture = new Texture2D(1, 1);
		m_BgTexture.SetPixel(0, 0, Color.white);
		
		// The third argument is the graph ceiling; DrawLine clamps higher values to the top edge.
		m_StatsUI["fps"] = new StatsUI("FPS", Color.black, 200f, ValueType.VALUE);
		m_StatsUI["ping"] = new StatsUI("Ping", Color.black, 500f, ValueType.AVG);
		m_StatsUI["missed_frames"] = new StatsUI("Missed Frames", COLOR_YELLOW, 100, ValueType.COUNT);
		m_StatsUI["rollback"] = new StatsUI("Rollbacks", Color.magenta, 100, ValueType.COUNT);
		m_StatsUI["synced_frames"] = new StatsUI("Sync Frames", Color.blue, 200, ValueType.COUNT);
        m_StatsUI["panic"] = new StatsUI("Panic", Color.red, 100, ValueType.COUNT);
        m_StatsUI["players"] = new StatsUI("Active Players", Color.black, 100, ValueType.COUNT);
		
		// The axis is a horizontal line at the bottom of the graph, y = m_Height plus the offset.
		m_AxisFrom = new Vector2(m_MarginLeft + m_Line_offset.x, (m_Height + m_Line_offset.y));
		m_AxisTo = new Vector2(m_Width + m_Line_offset.x, (m_Height + m_Line_offset.y));
	}

	/// <summary>
	/// Accumulates frames and time, and once more than 0.5 s has passed stores frames per second
	/// rounded to one decimal, then restarts. For example, 31 frames in 0.51 s gives 60.8.
	/// </summary>
	private void FPSCalc() {
        m_FrameCount += 1;
        m_ElapsedTime += Time.deltaTime;

        if (m_ElapsedTime > 0.5f) {
            m_FrameRate = Math.Round(m_FrameCount / m_ElapsedTime, 1, MidpointRounding.AwayFromZero);
            m_FrameCount = 0;
            m_ElapsedTime = 0;
        }
    } 
	
	public void StatsWindow(int windowID) {
        
        // Rows of blank labels reserve layout space, because the graph and text drawn with plain
        // GUI calls are not measured by GUILayout.
        GUILayout.BeginHorizontal();
        for (int i = 0; i < 46; i++)
        {
            GUILayout.Label(" ");
        }
        GUILayout.EndHorizontal();

        for (int i = 0; i < 7; i++)
        {
            GUILayout.Label(" ");
        }


        // A 75%-opaque white backdrop that covers both the graph and the text column.
        GUI.color = new Color(1f, 1f, 1f, 0.75f);
		GUI.DrawTexture(new Rect(m_Line_offset.x, m_Line_offset.y, m_Width + m_GlobalTextWidth, m_Height + 1), m_BgTexture, ScaleMode.StretchToFill);
		GUI.color = Color.white;
		
        DrawAxis();
		DrawLine("ping");
		DrawLine("synced_frames");
		DrawLine("rollback");
		DrawLine("missed_frames");
		
		// Starting y of the text column; each DrawOfflineMode or DrawGlobalInfo line advances it
		// by 20.
		int posBaseY = 15;

        DrawOfflineMode(ref posBaseY);
		DrawGlobalInfo(ref posBaseY, "fps");
		DrawGlobalInfo(ref posBaseY, "synced_frames");
		DrawGlobalInfo(ref posBaseY, "ping");
		DrawGlobalInfo(ref posBaseY, "rollback");
		DrawGlobalInfo(ref posBaseY, "missed_frames");
		DrawGlobalInfo(ref posBaseY, "players");
        if (m_Core.m_CompoundStats.m_GlobalStats.GetValue("panic").m_Count > 0) {
            DrawGlobalInfo(ref posBaseY, "panic");
        }

        DrawCmdRepeatedCount();
        
        DrawChecksum();

        TrafficStatsWindow();        
		// Called last so the controls above receive their clicks before the whole window becomes a
		// drag handle.
		GUI.DragWindow();
	}

   
	
    private void DrawAxis() {
		ssDrawing.DrawLine(m_AxisFrom, m_AxisTo);
	}
	
	/// <summary>
	/// Plots one stat from the oldest sample to the newest, starting at the slot after
	/// m_CurrentIndex. The slot at m_CurrentIndex itself is never plotted: with size 5 and current
	/// index 3, the slots drawn are 4, 0, 1 and 2.
	/// </summary>
	private void DrawLine(string _statsKey) {
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		Color color = m_StatsUI[_statsKey].m_Color;
		float maxValue = m_StatsUI[_statsKey].m_MaxValue;
		
		int index = (m_Core.m_CompoundStats.m_BufferStats.m_CurrentIndex + 1 ) % m_Core.m_CompoundStats.m_BufferStats.m_Size;
		ssValue info = m_Core.m_CompoundStats.m_BufferStats.m_Buffer[index].GetValue(_statsKey);
		float value = m_StatsUI[_statsKey].GetValue(info);
		
		m_BaseVector.x = m_MarginLeft + m_Line_offset.x;
		// Maps 0 to the bottom of the graph and maxValue or above to its top; with ping 250, max
		// 500 and height 200, y is 100 plus the offset.
		m_BaseVector.y = m_Height * (1 - Mathf.Min(value / maxValue, 1)) + m_Line_offset.y;
		
		for (int t = 2; t <= m_Core.m_CompoundStats.m_BufferStats.m_Size-1; t++) {
			int i = (m_Core.m_CompoundStats.m_BufferStats.m_CurrentIndex + t) % m_Core.m_CompoundStats.m_BufferStats.m_Size;
			info = m_Core.m_CompoundStats.m_BufferStats.m_Buffer[i].GetValue(_statsKey);
			value = m_StatsUI[_statsKey].GetValue(info);
			
			m_NewPos.x = m_MarginLeft + m_BarWidth * (t-1) + m_Line_offset.x;
			m_NewPos.y = m_Height * (1 - Mathf.Min(value / maxValue, 1)) + m_Line_offset.y;
			
			ssDrawing.DrawLine(m_BaseVector, m_NewPos, color);
			
			m_BaseVector = m_NewPos;
		}
	}

  /// <summary>
  /// Prints one "Description: value" line in the text column and advances the caller's y; players
  /// and fps come from local sources rather than the global stats.
  /// </summary>
  private void DrawGlobalInfo(ref int _posBaseY, string _statsKey) {
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.contentColor = m_StatsUI[_statsKey].m_Color;
		
		ssValue info;
		if (_statsKey == "players") {
			m_PlayerStatsInfo.m_Count = m_Core.ActivePlayers.Count;
			info = m_PlayerStatsInfo;
		} else if (_statsKey == "fps") {
			m_FpsStatsInfo.m_Value = (float)m_FrameRate;
			info = m_FpsStatsInfo;
		} else {
			info = m_Core.m_CompoundStats.m_GlobalStats.GetValue(_statsKey);
		}
		
		string value = m_StatsUI[_statsKey].GetValue(info).ToString(); 
		
		m_ReusableRect.Set(m_Width + m_MarginRight, _posBaseY, m_GlobalTextWidth, 20);
        GUI.Label(m_ReusableRect, m_StatsUI[_statsKey].m_Description + ": " + value);
        _posBaseY += 20;		
	}
	
	/// <summary>
	/// A null communicator means offline mode; the label color still follows the checksum state.
	/// </summary>
	private void DrawOfflineMode(ref int _posBaseY) {
        if (m_Core.m_Communicator == null) {
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.contentColor = m_Core.m_ChecksumOk ? COLOR_GREEN : Color.red;
			
			m_ReusableRect.Set(m_Width+m_MarginRight, _posBaseY, m_GlobalTextWidth, 20);
			GUI.Label(m_ReusableRect, "Offilne Mode");
			
			_posBaseY += 20;
		}
		
	}

  private void DrawCmdRepeatedCount() {
        if (m_Core.m_Communicator != null)
        {
            int repeatCount = m_Core.m_Communicator.CommandRepeatedCount();
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
            GUI.contentColor = repeatCount == 0 ? COLOR_GREEN : COLOR_YELLOW;
            // CmdRepeat and Checksum sit at fixed heights near the bottom of the graph rather than
            // following _posBaseY.
            m_ReusableRect.Set(m_Width + m_MarginRight, m_Height - 40, m_GlobalTextWidth, 20);
            GUI.Label(m_ReusableRect, "CmdRepeat: " + repeatCount);
        }
    }
	
	private void DrawChecksum() {
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.contentColor = m_Core.m_ChecksumOk ? COLOR_GREEN : Color.red;

		m_ReusableRect.Set(m_Width+m_MarginRight, m_Height - 20, m_GlobalTextWidth, 20);
		GUI.Label(m_ReusableRect, m_Core.m_ChecksumOk ? "Checksum: OK" : "Checksum: NOK");
	}

   }
}
