/// <summary>
/// Recolors a UI element's mesh with a vertical gradient that runs from bottomColor at the lowest
/// vertex to topColor at the highest. ModifyMesh reads the vertex stream, finds its vertical
/// extent, sets each vertex's color from its height, and rebuilds the mesh from the changed list.
/// When useOriginalColor is set, the gradient tints the existing vertex colors instead of replacing
/// them.
/// </summary>
[UnityEngine.AddComponentMenu( "UI/Effects/Gradient" )]
public class Gradient : UnityEngine.UI.BaseMeshEffect {
    [UnityEngine.SerializeField]
    private bool useOriginalColor = false;

    [UnityEngine.SerializeField]
    private UnityEngine.Color32 topColor = UnityEngine.Color.white;

    [UnityEngine.SerializeField]
    private UnityEngine.Color32 bottomColor = UnityEngine.Color.black;

    public override void ModifyMesh( UnityEngine.UI.VertexHelper vh ) {
        System.Collections.Generic.List<UnityEngine.UIVertex> vertexList = new System.Collections.Generic.List<UnityEngine.UIVertex>();
        vh.GetUIVertexStream( vertexList );

        if ( !IsActive() || vertexList.Count == 0 ) {
            return;
        }

        int count = vertexList.Count;

        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for ( int i = 1; i < count; i++ ) {
            float y = vertexList[i].position.y;
            if ( y > topY ) {
                topY = y;
            }
            else if ( y < bottomY ) {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        for ( int i = 0; i < count; i++ ) {
            UnityEngine.UIVertex uiVertex = vertexList[i];
            // The factor is the vertex's fraction of the height: a vertex at the bottom gets 0 and
            // bottomColor, and one at the top gets 1 and topColor.
            UnityEngine.Color32 c = UnityEngine.Color32.Lerp( bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight );
            if ( useOriginalColor ) {
                UnityEngine.Color32 c1 = uiVertex.color;
                // Each channel pair is multiplied and divided by 256; for example, 255 and 128
                // give 127.5, which is stored as 127.
                uiVertex.color = new UnityEngine.Color32( (byte)((float)c1.r * (float)c.r / 256f), (byte)((float)c1.g * (float)c.g / 256f), (byte)((float)c1.b * (float)c.b / 256f), (byte)((float)c1.a * (float)c.a / 256f) );
            }
            else {
                uiVertex.color = c;
            }
            vertexList[i] = uiVertex;
        }

        // The old geometry is cleared before the full recolored triangle stream is added back.
        vh.Clear();
        vh.AddUIVertexTriangleStream( vertexList );
    }
}
