/*
 * Exchanges each networked player's queued commands through SimpleSync input. On input, the
 * owner's command list is serialized into one string under INPUT_COMMAND and cleared, or a zero
 * byte is sent when the list is empty. On synced update that string is deserialized, and each
 * command is dispatched by type to this player or the opponent team's first player, with its
 * arguments unpacked by position from its data array. The player's own SyncUpdate runs after the
 * commands.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;


public class SyncPlayer : SimpleSyncBehaviour
{
    public override void OnSyncedStart ()
    {
		
	}

    public override void OnSyncedInput()
    {
        // Players are looked up by the owner's network id; with no match, nothing is sent this
        // tick.
        var player = SingletonSceneBase<Scene_Battle>.Instance.GetFindPlayerFromNetworkID(m_Owner.Id);
        if (player == null)
        {
            return;
        }
        var syncPlayer = player.m_SyncPlayer;
        if (syncPlayer.m_CommandList.Count != 0)
        {
            string json = azSerializer.Serialize(syncPlayer.m_CommandList);

            SimpleSyncInput.SetString((byte)eInputKey.INPUT_COMMAND,json);
            // The list is cleared only after serializing, so each queued command is sent once.
            syncPlayer.m_CommandList.Clear();
        }
        else
        {
            // A zero byte marks an empty tick; the update side only deserializes strings longer
            // than one character.
            SimpleSyncInput.SetByte((byte)eInputKey.INPUT_COMMAND, 0);
        }
    }

    public override void OnSyncedUpdate()
    {
        SingletonSceneBase<Scene_Battle>.Instance.StepLog("SyncPlayer [ "+m_Owner.m_ID+" ]");

        var player = SingletonSceneBase<Scene_Battle>.Instance.GetFindPlayerFromNetworkID(m_Owner.Id);
        if (player == null)
        {
            return;
        }


        string json = SimpleSyncInput.GetString((byte)eInputKey.INPUT_COMMAND);
        // Null or one-character input counts as no commands, but SyncUpdate below still runs.
        if(json != null && json.Length > 1)
        {
            var list = azSerializer.Deserialize<List<SyncCommand>>(json);
            for(int i = 0; i < list.Count; i++)
            {
                var com = list[i];

                bool flg = com.m_Flg;
                var data = com.m_Data;

                // When m_Flg is set, the command acts on the opponent team's first player;
                // otherwise it acts on this owner. Command types not listed below are skipped.
                Battle_Player psc = (flg == true) ? player.GetOpponentTeam().GetPlayerList()[0] : player;

                switch (com.m_Command)
                {
                    case eSyncCommand.UNIT_ADD:
                        {
                            // The data is positional: unit info JSON, position, left side, AI,
                            // gauge, cost increase, use-cost flag, then optional EXT_CREATE_INFO
                            // JSON or null. Each cast must match the boxed type at that index.
                            var info     = azSerializer.Deserialize<UNIT_INFO>((string)data[0]);
                            var unitPos  = ((PackVector3)data[1]).ToVector3();
                            var leftSide = (bool)data[2];
                            var ai = (bool)data[3];
                            var gauge = (float)data[4];
                            var costUp = (int)data[5];
                            var useCost = (bool)data[6];
                            EXT_CREATE_INFO ext = null;

                            if(data[7] != null)
                            {
                                ext = azSerializer.Deserialize<EXT_CREATE_INFO>((string)data[7]);
                            }

                            psc.CmdPartyAddStageUnit(info, unitPos, leftSide, ai, gauge, costUp, useCost, ext);
                        }
                        break;
                    case eSyncCommand.UNIT_ADD_I:
                        {
                            // Same layout as UNIT_ADD, except index 0 holds a unit index instead
                            // of unit info, and index 8 holds a deck slot where -1 means none.
                            var unitIndex = (int)data[0];

                            var unitPos = ((PackVector3)data[1]).ToVector3();
                            var leftSide = (bool)data[2];
                            var ai = (bool)data[3];
                            var gauge = (float)data[4];
                            var costUp = (int)data[5];
                            var useCost = (bool)data[6];
                            EXT_CREATE_INFO ext = null;
                            
                            if (data[7] != null)
                            {
                                ext = azSerializer.Deserialize<EXT_CREATE_INFO>((string)data[7]);
                            }
                            
                            var slot = (int)data[8];
                            // ReplaySliceDeck_Slot is called before adding the unit, and only when
                            // a slot is given and the replay mode is LOAD_REPLAY.
                            if(slot != -1)
                            {
                                if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
                                {
                                    psc.ReplaySliceDeck_Slot(slot);
                                }
                            }

                            psc.CmdPartyAddStageUnitNew(unitIndex, unitPos, leftSide, ai, gauge, costUp, useCost, ext);
                        }
                        break;
                    case eSyncCommand.UNIT_DEL:
                        {
                            var unitIndex = (int)data[0];
                            var withdraw = (bool)data[1];
                            psc.CmdDelStageUnit(unitIndex, withdraw);
                        }
                        break;

                    case eSyncCommand.UNIT_SET_TARGET_POS:
                        {
                            var unitIndex = (int)data[0];
                            var unitPos = ((PackVector3)data[1]).ToVector3();
                            psc.CmdSetTargetPos(unitIndex, unitPos);
                        }
                        break;

                    case eSyncCommand.UNIT_SET_POSITION:
                        {
                            var unitIndex = (int)data[0];
                            var unitPos = ((PackVector3)data[1]).ToVector3();
                            psc.CmdSetPosition(unitIndex, unitPos);
                        }
                        break;

                    case eSyncCommand.UNIT_TAP:
                        {
                            var unitIndex = (int)data[0];
                            // CmdUnitClick takes the tap type first and the unit index second, the
                            // reverse of their order in data.
                            var tapType = (TapType)data[1];
                            var tappos = ((PackVector2)data[2]).ToVector2();
                            psc.CmdUnitClick(tapType, unitIndex, tappos);
                        }
                        break;

                    case eSyncCommand.UNIT_FORCEDAMAGE:
                        {
                            // There are ten fields: caster, target and amount, then five flags,
                            // then the skill and skill index, passed in the same order.
                            var caster = (int)data[0];
                            var target = (int)data[1];
                            var val = (int)data[2];
                            var cri = (bool)data[3];
                            var cons = (bool)data[4];
                            var orb = (bool)data[5];
                            var map = (bool)data[6];
                            var ignite = (bool)data[7];

                            var skill = (int)data[8];
                            var skillIndex = (int)data[9];
                            psc.CmdForceDamage(caster, target, val, cri, cons, orb, map, ignite,skill,skillIndex);
                        }
                        break;

                    case eSyncCommand.UNIT_FORCEHEAL:
                        {
                            // UNIT_FORCEHEAL and UNIT_FORCESIGAHEAL share the caster, target and
                            // amount layout.
                            var caster = (int)data[0];
                            var target = (int)data[1];
                            var val = (int)data[2];
                            psc.CmdForceHeal(caster, target, val);
                        }
                        break;

                    case eSyncCommand.UNIT_FORCESIGAHEAL:
                        {
                            var caster = (int)data[0];
                            var target = (int)data[1];
                            var val = (int)data[2];
                            psc.CmdForceSigaHeal(caster, target, val);
                        }
                        break;
                }
            }
        }
        // Runs after all of this tick's commands are applied, and also on ticks with no commands.
        player.SyncUpdate();
    }
    
    public override void OnGameEnded ()
    {

    }
}
