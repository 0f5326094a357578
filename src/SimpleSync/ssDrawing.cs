/*
 * Draws an IMGUI line by stretching and rotating one 1x1 texture. The overloads fill in
 * GUI.contentColor and a width of 1, and a Rect is taken as its top-left to bottom-right diagonal.
 * The full overload restores GUI.matrix and GUI.color when done.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SimpleSync
{
	public class ssDrawing
	{
		public static Texture2D m_LineTex;
		public static void DrawLine(Rect _rect) { DrawLine(_rect, GUI.contentColor, 1.0f); }
		public static void DrawLine(Rect _rect, Color _color) { DrawLine(_rect, _color, 1f); }
		public static void DrawLine(Rect _rect, float _width) { DrawLine(_rect, GUI.contentColor, _width); }
		public static void DrawLine(Rect _rect, Color _color, float _width) { DrawLine(new Vector2(_rect.x, _rect.y), new Vector2(_rect.x + _rect.width, _rect.y + _rect.height), _color, _width); }
		public static void DrawLine(Vector2 _pointA, Vector2 _pointB) { DrawLine(_pointA, _pointB, GUI.contentColor, 1.0f); }
		public static void DrawLine(Vector2 _pointA, Vector2 _pointB, Color _color) { DrawLine(_pointA, _pointB, _color, 1f); }
		public static void DrawLine(Vector2 _pointA, Vector2 _pointB, float _width) { DrawLine(_pointA, _pointB, GUI.contentColor, _width); }
		public static void DrawLine(Vector2 _pointA, Vector2 _pointB, Color _color, float _width)
		{
			Matrix4x4 matrix = GUI.matrix;

			// The 1x1 texture is created on first use and shared by all calls.
			if (!m_LineTex)
				m_LineTex = new Texture2D(1, 1);

			Color backupColor = GUI.color;
			GUI.color = _color;

			// Vector3.Angle is unsigned (0 to 180), so it is negated when B is above A in GUI
			// space. For example, A=(0,10) and B=(10,0) give 45, which becomes -45.
			float rot = Vector3.Angle(_pointB - _pointA, Vector2.right);

			if (_pointA.y > _pointB.y)
				rot = -rot;

			// Stretching x to the line length and y to the width around A, then rotating around A,
			// turns the 1x1 rect at A into the line.
			GUIUtility.ScaleAroundPivot(new Vector2((_pointB - _pointA).magnitude, _width), new Vector2(_pointA.x, _pointA.y + 0.5f));
			GUIUtility.RotateAroundPivot(rot, _pointA);
			GUI.DrawTexture(new Rect(_pointA.x, _pointA.y, 1, 1), m_LineTex);

			GUI.matrix = matrix;
			GUI.color = backupColor;
		}
	}


}
