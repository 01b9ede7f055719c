/*
 * Base for flat textured markers lying on the ground: Awake builds a width × height quad mesh and
 * caches the renderer and its starting color. Subclasses move, scale and fade the quad, and they
 * use fixedY as the height to pin it to.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public float width = 2.0f;
	public float height = 2.0f;
	public float fixedY = 0.501f;
	protected MeshRenderer b_renderer;
	/// <summary>
	/// Captured once in Awake so subclasses can change alpha while keeping the starting RGB.
	/// </summary>
	protected Color initColor;
	
	/*	MonoBehaviour */
	
	protected virtual void Awake() {
        // The mesh is built before the renderer is read, so width and height must be set before
        // Awake runs.
        buildPlane();
        b_renderer = GetComponent<MeshRenderer>();
		initColor = b_renderer.material.color;
    }
	
	/*	my functions	*/
	
	public void setEnabled(bool b)
	{
		b_renderer.enabled = b;
	}
	
	public bool getEnabled()
	{
		return b_renderer.enabled;
	}

    protected void buildPlane() 
	{
        MeshFilter mf = GetComponent<MeshFilter>();

        Mesh m = new Mesh();
        mf.mesh = m;
        
        //Positions of the vertices
        Vector3[] vertices = new Vector3[4];
        // Corners are centered on the origin in the XZ plane; for example, width 2 and height 2
        // gives corners at ±1.
        vertices[0] = new Vector3(-width / 2, 0, -height / 2);
        vertices[1] = new Vector3(width / 2, 0, -height / 2);
        vertices[2] = new Vector3(-width / 2, 0, height / 2);
        vertices[3] = new Vector3(width / 2, 0, height / 2);

       
        m.vertices = vertices;
        
	    int[] tri = new int[6];
	    // Two triangles share the diagonal between vertices 1 and 2 to cover the quad.
	    tri[0] = 0; 
	    tri[1] = 2; 
	    tri[2] = 1; 
	    tri[3] = 2; 
	    tri[4] = 3; 
	    tri[5] = 1;
		
		m.triangles = tri;

        // down vector as normal
        Vector3[] normals = new Vector3[4];
        normals[0] = -Vector3.up;
        normals[1] = -Vector3.up;
        normals[2] = -Vector3.up;
        normals[3] = -Vector3.up;
        
        m.normals = normals;

        Vector2[] uv = new Vector2[4];
        // Each corner maps to the matching texture corner, so the whole texture spans the quad
        // once.
        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(1, 0);
        uv[2] = new Vector2(0, 1);
        uv[3] = new Vector2(1, 1);	

	    m.uv = uv;
    }
}
