/*
 * Fills the LineRenderer on this object with a circle, a two-point line, a two-point line with a
 * set width and material, or a closed rectangle. SetupLine sets the colors and the point count
 * before the points are written.
 */
using UnityEngine;

/// <summary>
/// ラインのスクリプト
/// </summary>
public class Line_Script : MonoBehaviour	
{
	static private void SetupLine( LineRenderer lineRender, int num, Color col_start, Color col_end )
	{
		lineRender.startColor = col_start;
		lineRender.endColor = col_end;
		lineRender.positionCount = num;
	}

	public void MakeCircle( int num, float size, Color col )
	{
		LineRenderer lineRender = GetComponent<LineRenderer>();
		SetupLine( lineRender, num, col, col );

		// The last point repeats the first to close the loop. With num 5 the step is 90 degrees:
		// points 0 to 3 start at the top (0, size), and point 4 copies point 0.
		int index = num - 1;
		float rot_base = Mathf.Deg2Rad;
		float rot = 360.0f / (float)index * rot_base;

		for( int i = 0; i < index; i++ ){
			float x = Mathf.Sin(((float)i)*rot) * size;
			float y = Mathf.Cos(((float)i)*rot) * size;
			
			Vector3 pos = new Vector3( x, y, 0.0f );
			lineRender.SetPosition( i, pos );
			if( i == 0 ){
				lineRender.SetPosition( index, pos );
			}
		}
	}

	public void MakeLiner( Vector2 p1, Vector2 p2, Color col1, Color col2 )
	{
		LineRenderer lineRender = GetComponent<LineRenderer>();
		SetupLine( lineRender, 2, col1, col2 );

		// Both points sit at z 3.
		lineRender.SetPosition(0, new Vector3( p1.x, p1.y, 3.0f ) );
		lineRender.SetPosition(1, new Vector3( p2.x, p2.y, 3.0f ) );
	}

	public void MakeSupportLiner( Vector2 p1, Vector2 p2, Color col1, Color col2, float width, int _player_side )
	{
		LineRenderer lineRender = GetComponent<LineRenderer>();
		SetupLine( lineRender, 2, col1, col2 );
		
		Material[] mater = lineRender.materials;
		// _player_side picks which of the renderer's materials becomes the material used.
		lineRender.material = mater[_player_side];

		lineRender.startWidth = width;
		lineRender.endWidth = width;

		// The points are placed 5 units beyond this object's z.
		lineRender.SetPosition(0, new Vector3( p1.x, p1.y, transform.position.z + 5.0f ) );
		lineRender.SetPosition(1, new Vector3( p2.x, p2.y, transform.position.z + 5.0f ) );
	}

	public void MakeRect( float width, float height, Color col )
	{
		LineRenderer lineRender = GetComponent<LineRenderer>();
		SetupLine( lineRender, 5, col, col );

		Vector3 p1 = new Vector3(-width/2.0f, -height/2.0f, 0.0f);
		Vector3 p2 = new Vector3( width/2.0f, -height/2.0f, 0.0f);
		Vector3 p3 = new Vector3( width/2.0f,  height/2.0f, 0.0f);
		Vector3 p4 = new Vector3(-width/2.0f,  height/2.0f, 0.0f);

		lineRender.SetPosition(0, p1);
		lineRender.SetPosition(1, p2 );
		lineRender.SetPosition(2, p3 );
		lineRender.SetPosition(3, p4 );
		// The fifth point equals the first, which closes a rectangle centred on the local origin.
		lineRender.SetPosition(4, p1 );
	}
}
