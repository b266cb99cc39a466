/*
 * Builds a flat nine-slice frame mesh from a 4x4 vertex grid. The border strips stay border thick
 * while the inner area stretches to width by height. Rebuild fills the vertex and UV arrays,
 * centers them on the pivot and uploads them as one triangle strip. Start runs it once, and Update
 * reruns it when width, height or border differ from the values last built.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Framework : MonoBehaviour {
 private float lastWidth;
 private float lastHeight;
 private float lastBorder;
 public float width = 0.8f;
 public float height = 0.8f;
 public float border = 0.1f;
 private Vector3[] vertices = new Vector3[16];
 private Vector2[] uv = new Vector2[16];
 private Mesh mesh;

 /// <summary>
 /// Walks the grid one band at a time (vertices 0-7, 4-11, 8-15); the repeated 7,4 and 11,8 make
 /// zero-area triangles that join the bands into one strip.
 /// </summary>
 private int[] strip = new int[] {
  0, 4, 1, 5, 2, 6, 3, 7,
  7, 4,
  4, 8, 5, 9, 6, 10, 7, 11,
  11, 8,
  8, 12, 9, 13, 10, 14, 11, 15
 };

 private void Rebuild() {
  vertices[0] = new Vector3(0, 0, 0);
  uv[0] = new Vector2(0, 0);

  vertices[1] = new Vector3(border, 0, 0);
  // Both inner columns share u = 0.5, and the inner rows share v = 0.5. Each corner therefore maps
  // to a quarter of the texture, and the stretched edges and center sample only its middle line.
  uv[1] = new Vector2(0.5f, 0);

  vertices[2] = new Vector3(border + width, 0, 0);
  uv[2] = new Vector2(0.5f, 0);

  vertices[3] = new Vector3(2 * border + width, 0, 0);
  uv[3] = new Vector2(1, 0);


  vertices[4] = new Vector3(0, border, 0);
  uv[4] = new Vector2(0, 0.5f);

  vertices[5] = new Vector3(border, border, 0);
  uv[5] = new Vector2(0.5f, 0.5f);

  vertices[6] = new Vector3(border + width, border, 0);
  uv[6] = new Vector2(0.5f, 0.5f);

  vertices[7] = new Vector3(2 * border + width, border, 0);
  uv[7] = new Vector2(1, 0.5f);






  vertices[8] = new Vector3(0, border + height, 0);
  uv[8] = new Vector2(0, 0.5f);

  vertices[9] = new Vector3(border, border + height, 0);
  uv[9] = new Vector2(0.5f, 0.5f);

  vertices[10] = new Vector3(border + width, border + height, 0);
  uv[10] = new Vector2(0.5f, 0.5f);

  vertices[11] = new Vector3(2 * border + width, border + height, 0);
  uv[11] = new Vector2(1, 0.5f);







  vertices[12] = new Vector3(0, 2 * border +  height, 0);
  uv[12] = new Vector2(0, 1);

  vertices[13] = new Vector3(border, 2 * border +  height, 0);
  uv[13] = new Vector2(0.5f, 1);

  vertices[14] = new Vector3(border + width, 2 * border + height, 0);
  uv[14] = new Vector2(0.5f, 1);

  vertices[15] = new Vector3(2 * border + width, 2 * border + height, 0);
  uv[15] = new Vector2(1, 1);





  // Want to get the pivot at the center ( cause scale is applied from the pivot ).
  float tempWidth = 0.5f * width + border;
  // Example: width 0.8 and border 0.1 give an x offset of 0.5, so x spans -0.5 to 0.5.
  float tempHeight = 0.5f * height + border;
  for(int i=0;i<16;++i)
  {
   Vector3 temp = vertices[i];
   temp.x -= tempWidth;
   temp.y -= tempHeight;
   vertices[i] = temp;
  }

  // The mesh is created once and reused by every rebuild; Clear below drops its old data before
  // the new arrays go in.
  if (mesh == null) mesh = new Mesh();
  GetComponent<MeshFilter>().mesh = mesh;
  MeshRenderer renderer = GetComponent<MeshRenderer>();
  renderer.castShadows = false;

  mesh.Clear();
  mesh.vertices = vertices;
  mesh.uv = uv;
  mesh.SetTriangleStrip(strip, 0);
  mesh.RecalculateNormals();
  mesh.RecalculateBounds();
  mesh.Optimize();

  // Caching the inputs keeps Update from rebuilding every frame.
  lastWidth = width;
  lastHeight = height;
  lastBorder = border;
 }

 void Start() {
  Rebuild();
 }

 void Update() {
  if (lastWidth != width || lastHeight != height || lastBorder != border) {
   Rebuild();
  }
 }
}
