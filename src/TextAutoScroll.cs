/*
 * Scrolls a UI Text leftward in a loop when it is wider than its parent. SetText resets the
 * position and queues a measurement. On the following frames the text is either left still or
 * doubled with a separator. After a wait it then moves left each frame and jumps back by one
 * copy's width, so the second copy takes the first one's place. IsPause freezes only the scrolling
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ContentSizeFitter))]
public class TextAutoScroll : MonoBehaviour {

	public enum State {
		StateNon,

		StateRequestWait,
		StateRequest,
		StateWait,
		StateUpdate,
	}
	
    [SerializeField]
    private float _speedX = 60.0f;

    [SerializeField]
    private float _waitBaseTime = 3.0f;

    [SerializeField]
    private bool _isLoopWait = false;

    [SerializeField]
    private string _connectString = "　　　";


    private Text _textBox;
    private RectTransform _rectTransform;
    private RectTransform _parentRectTransform;

    private Vector3 _startPosition;
    private Vector3 _loopPosition;
    private int _loopIndex;

    private State _state;
    private float _waitTime;

    public bool IsPause { get; set; }


    void Awake () {

        // サイズフィッター設定
        ContentSizeFitter contentSizeFitter = GetComponent<ContentSizeFitter>();
        // Preferred-size fitting makes the rect width follow the text, and UpdateRequest compares
        // that width with the parent's.
        contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        _textBox = GetComponent<Text>();
        _rectTransform = GetComponent<RectTransform>();
        // The anchored position at Awake is the home position that every SetText and every wrap
        // returns to.
        _startPosition = (Vector3)_rectTransform.anchoredPosition;
        _state = State.StateNon;
	}
	
    void Start () {
        _parentRectTransform = transform.parent.GetComponent<RectTransform>();
	}

    void Update () {
        switch( _state )
        {
        case State.StateNon:
            break;
        // Delays measurement by one frame after SetText, so the size fitter can resize the rect
        // for the new text.
        case State.StateRequestWait:
            _state = State.StateRequest;
            break;
        case State.StateRequest:
            UpdateRequest();
            break;
        case State.StateWait:
            UpdateWait();
            break;
        case State.StateUpdate:
            UpdateScroll();
            break;
        }
	}

    public void SetText( string text ) {
        if( _textBox != null )
        {
            _state = State.StateRequestWait;
            IsPause = false;

            _textBox.text = text;
            _rectTransform.anchoredPosition = _startPosition;
        }
    }

    private void UpdateRequest() {
        // リクエスト
        if( (_parentRectTransform.sizeDelta.x - _startPosition.x) > _rectTransform.sizeDelta.x ) {
            // 何もしない設定
            _state = State.StateNon;
        } else {
            // 文字列の追加
            _textBox.text += _connectString;
            // _loopIndex is the first character of the second copy, with the separator already
            // included, so its vertex marks where the text repeats.
            _loopIndex = _textBox.text.Length;
            _textBox.text += _textBox.text;
            _waitTime = _waitBaseTime;
            _state = State.StateWait;
        }
    }

    private void UpdateWait() {
        _waitTime -= Time.deltaTime;
        if( _waitTime <= 0.0f ) {
            _loopPosition = CalcTargetStringPosition( _loopIndex );
            _state = State.StateUpdate;
        }
    }

    private void UpdateScroll() {
        if( IsPause ) {
            return;
        }

        // 文字列更新
        Vector2 position = _rectTransform.anchoredPosition;
        position.x -= _speedX * Time.deltaTime;

        // Once the scrolled distance passes the loop point, the overshoot is carried over: with
        // start 0, loop point 300 and x at -302, x becomes -2.
        float positionX = Mathf.Abs(position.x) - _loopPosition.x;
        if( 0.0f < positionX ) {
            positionX = _startPosition.x - positionX;
            position.x = positionX;
            // With _isLoopWait set, the text pauses at home for _waitBaseTime after each wrap.
            if( _isLoopWait ) {
                _waitTime = _waitBaseTime;
                _state = State.StateWait;
            }
        }
        _rectTransform.anchoredPosition = position;
    }

    /// <summary>
    /// ターゲットの文字の位置を計算する
    /// </summary>
    /// <returns>The target string position.</returns>
    /// <param name="index">Index.</param>
    private Vector3 CalcTargetStringPosition( int index ) {
        IList<UIVertex> vertexList = _textBox.cachedTextGenerator.verts;
        // Vertex positions are divided by pixelsPerUnit to match the rect's units.
        float scaleFactor = 1.0f / _textBox.pixelsPerUnit;

        // Each character has four vertices, so its first vertex is at index times 4; if the text
        // has not been generated that far, zero is returned.
        int position1Index = index * 4;
        int position2Index = position1Index + 2;
        if( vertexList.Count <= position1Index ) {
            return Vector3.zero;
        }

        UIVertex uIVertex0 = vertexList[position1Index];
        uIVertex0.position *= scaleFactor;
        UIVertex uIVertex1 = vertexList[position2Index];
        uIVertex1.position *= scaleFactor;
        return uIVertex0.position;
    }
}
