/*
 * Static helpers that build one-quad meshes, materials from shaders and textures in Resources, and
 * game objects pairing the two, plus uniform scaling and vertex-colour fading. DrawPlane makes a
 * quad in the XY plane with white vertex colours; DrawPlane2 makes the same quad in the XZ plane
 * without colours. The DrawNormalObject variants put one of these meshes on a new object with a
 * given material, and SetAlpha and SetAlphaDynamicShip fade an object by rewriting its vertex
 * colours.
 */
using UnityEngine;

public class Graphic {
	
	/// <summary>
	/// Builds a quad of the given size centred on the origin in the XY plane, with white vertex
	/// colours so SetAlpha can later fade it. UV runs from UvOff to UvOff + UvLength; (0,0),(1,1)
	/// maps the whole texture.
	/// </summary>
	public static Mesh DrawPlane(Vector2 Size, Vector2 UvOff, Vector2 UvLength)
	{
		
		Color[] _Color = new Color[4];
		
		Vector3[] V = new Vector3[4];			
		Vector3[] N = new Vector3[4];			
		Vector4[] T = new Vector4[4];			
		Vector2[] Uv = new Vector2[4];			
		int[] Tri = new int[6];			
		
		// Corner order is 1 bottom-left, 0 bottom-right, 3 top-right, 2 top-left; Uv uses the same
		// indices, and the triangles 0,1,3 and 1,2,3 split the quad along the 1 to 3 diagonal.
		V[1] = new Vector3(-Size.x / 2 , -Size.y / 2 , 0);
		V[0] = new Vector3(Size.x / 2 , -Size.y / 2 , 0);
		V[3] = new Vector3(Size.x / 2 , Size.y / 2 , 0);
		V[2] = new Vector3(-Size.x / 2, Size.y / 2, 0);
		
		
		for (int i = 0; i < 4; i++)
		{
			N[i] = -Vector3.forward;
			T[i] = new Vector4(1, 0, 0, 1);
			
			_Color[i] = Color.white;
		}
		
		Uv[1] = new Vector2(UvOff.x, UvOff.y);
		Uv[0] = new Vector2(UvOff.x + UvLength.x, UvOff.y);
		Uv[3] = new Vector2(UvOff.x + UvLength.x, UvOff.y + UvLength.y);
		Uv[2] = new Vector2(UvOff.x, UvOff.y + UvLength.y);
		
		Tri[0] = 0;
		Tri[1] = 1;
		Tri[2] = 3;
		
		Tri[3] = 1;
		Tri[4] = 2;
		Tri[5] = 3;			
		
		Mesh Result = new Mesh();
		Result.vertices = V;
		Result.normals = N;
		Result.tangents = T;
		Result.triangles = Tri;
		Result.uv = Uv;
		Result.colors = _Color;
		
		// RecalculateNormals replaces the normals set by hand above with ones derived from the
		// triangles.
		Result.RecalculateNormals();
		Result.RecalculateBounds();
		Result.Optimize();
		
		return Result;
		
	}
	
	/// <summary>
	/// Same quad lying in the XZ plane at y = 0, Size.x wide along x and Size.y deep along z; no
	/// vertex colours are set, so SetAlphaDynamicShip, which only rewrites existing colours, leaves
	/// such a mesh unchanged.
	/// </summary>
	public static Mesh DrawPlane2(Vector2 Size, Vector2 UvOff, Vector2 UvLength)
	{
		Vector3[] V = new Vector3[4];			
		Vector3[] N = new Vector3[4];	
		Vector4[] T = new Vector4[4];			
		Vector2[] Uv = new Vector2[4];			
		int[] Tri = new int[6];			
		
		V[1] = new Vector3(-Size.x / 2 , 0 , -Size.y / 2 );
		V[0] = new Vector3(Size.x / 2 , 0 , -Size.y / 2);
		V[3] = new Vector3(Size.x / 2 , 0 , Size.y / 2);
		V[2] = new Vector3(-Size.x / 2, 0, Size.y / 2);
		
		
		for (int i = 0; i < 4; i++)
		{
			// These normals are overwritten by RecalculateNormals below.
			N[i] = -Vector3.forward;
			T[i] = new Vector4(1, 0, 0, 1);
		}
		
		Uv[1] = new Vector2(UvOff.x, UvOff.y);
		Uv[0] = new Vector2(UvOff.x + UvLength.x, UvOff.y);
		Uv[3] = new Vector2(UvOff.x + UvLength.x, UvOff.y + UvLength.y);
		Uv[2] = new Vector2(UvOff.x, UvOff.y + UvLength.y);
		
		Tri[0] = 0;
		Tri[1] = 1;
		Tri[2] = 3;
		
		Tri[3] = 1;
		Tri[4] = 2;
		Tri[5] = 3;			
		
		Mesh Result = new Mesh();
		Result.vertices = V;
		Result.normals = N;
		Result.tangents = T;
		Result.triangles = Tri;
		Result.uv = Uv;
		
		Result.RecalculateNormals();
		Result.RecalculateBounds();
		Result.Optimize();

		return Result;
		
	}
	
	/// <summary>
	/// The three material factories differ only in shader; Path names a texture under Resources,
	/// and the as cast gives null when the loaded asset is not a Texture.
	/// </summary>
	public static Material CreatAdditiveMaterial(string Path)
	{
		return new Material(Resources.Load("Shaders/AlphaAdditive") as Shader)
		{
			mainTexture = Resources.Load(Path) as Texture
		};
	}
	
	public static Material CreatAlphaMaterial(string Path)
	{
		return new Material(Resources.Load("Shaders/Alpha") as Shader)
		{
			mainTexture = Resources.Load(Path) as Texture
		};
	}
	
	public static Material CreatBGMaterial(string Path)
	{
		return new Material(Resources.Load("Shaders/TextureOnly") as Shader)
		{
			mainTexture = Resources.Load(Path) as Texture
		};
	}
	
	/// <summary>
	/// Full-texture XY quad at the origin; DrawNormalObject2 is the XZ version, and
	/// DrawNormalObject3 takes a UV sub-rectangle, so Off (0.5, 0) with Length (0.5, 1) shows the
	/// right half.
	/// </summary>
	public static GameObject DrawNormalObject(string Name, Vector2 Size, Material Mat)
	{
		GameObject _GameObject = new GameObject(Name);
		
		_GameObject.AddComponent<MeshRenderer>();
		MeshFilter _MeshFilter = _GameObject .AddComponent<MeshFilter>();
		_MeshFilter.mesh = Graphic.DrawPlane(Size, new Vector2 (0, 0), new Vector2 (1, 1));
		_GameObject .GetComponent<Renderer>().material = Mat;
		
		return _GameObject;
	}
	
	public static GameObject DrawNormalObject2(string Name, Vector2 Size, Material Mat)
	{
		GameObject _GameObject = new GameObject(Name);
		
		_GameObject.AddComponent<MeshRenderer>();
		MeshFilter _MeshFilter = _GameObject .AddComponent<MeshFilter>();
		_MeshFilter.mesh = Graphic.DrawPlane2(Size, new Vector2 (0, 0), new Vector2 (1, 1));
		_GameObject .GetComponent<Renderer>().material = Mat;
		
		return _GameObject;
	}
	
		public static GameObject DrawNormalObject3(string Name, Vector2 Size, Vector2 Off, Vector2 Length, Material Mat)
	{
		GameObject _GameObject = new GameObject(Name);
		
		_GameObject.AddComponent<MeshRenderer>();
		MeshFilter _MeshFilter = _GameObject .AddComponent<MeshFilter>();
		_MeshFilter.mesh = Graphic.DrawPlane2(Size, Off, Length);
		_GameObject .GetComponent<Renderer>().material = Mat;
		
		return _GameObject;
	}
	
	public static void SetScale(GameObject G, float f)
	{
		// Uniform scale on all three axes; GetInput uses 0.96 for a press and 1 to restore.
		G.transform.localScale = Vector3.one * f;
	}
	
		public static void SetAlpha(GameObject G, float f)
			{
				// Writes exactly four white colours with alpha f, matching the four vertices of
				// the quads above.
				Color[] Result = new Color[4];
				
				for (int i = 0; i < 4; i++)		
				{
					Result[i] = new Color(1, 1, 1, f);
				}
	
			MeshFilter _MeshFilter = G .GetComponent<MeshFilter>();
			
			_MeshFilter.mesh.colors = Result;
			
		}
	
		public static void SetAlphaDynamicShip(GameObject G, float f)
			{
				MeshFilter _MeshFilter = G .GetComponent<MeshFilter>();
				
				// Keeps the mesh's own colour count, so any vertex count works; every colour
				// becomes white with alpha f.
				Color[] C = _MeshFilter.mesh.colors;
				
				for (int i = 0; i < C.Length; i++)
				{
					C[i] = new Color(1, 1, 1, f);
				}
				
				_MeshFilter.mesh.colors = C;
			}
	
}
