/*
 * Draws a screen-space grid of black lines whose cell size equals the on-screen bounding rectangle
 * of the current model's reference points. GetReference takes a copy of those points and moves
 * them to world space through the models handler's transform. Each Update projects them through
 * this camera to get the rectangle and the line counts and offsets. OnPostRender draws the lines
 * with GL in pixel coordinates. In the editor, gizmos mark the rectangle's corners.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GridHandler : MonoBehaviour
{
    private AnatomyModelsHandler modelsHandler;
    Vector3[] bBoxVertices = new Vector3[8];
    Vector3[] currentReference;
    Vector2 tmpScreenVector = Vector2.zero;
    float l, r, b, t;
    int verticalLines, horizontalLines;
    int vStart, hStart;
    Material lineMaterial;

    void Awake()
    {
        // Requires an AnatomyModelsHandler in the scene.
        modelsHandler = (AnatomyModelsHandler) FindObjectOfType(typeof(AnatomyModelsHandler));
        CreateLineMaterial();

    }

    void OnEnable()
    {
        GetReference();
    }

    /// <summary>
    /// Converts the points to world space in place, using the models handler's transform now. Call
    /// again after the model or that transform changes.
    /// </summary>
    public void GetReference()
    {
        currentReference = modelsHandler.GetCurrentReference();
        // An empty point set disables the component, so Update never indexes element 0.
        if (currentReference.Length == 0)
        {
            enabled = false;
            Debug.LogError("Reference points missing");
            return;
        }
        for (int i = 0; i < currentReference.Length; i++)
        {
            currentReference[i] = modelsHandler.transform.TransformPoint(currentReference[i]);
        }

    }

    void Update()
    {
        // The first point seeds all four bounds, so the bounds need no sentinel values.
        InitValues(currentReference[0]);
        for (int i = 1; i < currentReference.Length; i++)
        {
            MinMaxFromVector(currentReference[i]);
        }
        // One line per cell that fits, plus one. A screen 1920 pixels wide with cells 300 pixels
        // wide gives (int)7.4 = 7 lines.
        verticalLines = (int)(1f + Screen.width / (r - l));
        horizontalLines = (int)(1f + Screen.height / (t - b));
        // The offset is the left edge modulo the cell width, so one line falls exactly on the
        // rectangle's edge. With l = 700 and a width of 300, lines fall at 100, 400, 700 and so
        // on. A negative l gives a negative offset.
        vStart = (int)(l % (r - l));
        hStart = (int)(b % (t - b));    
    }

    void InitValues(Vector3 inVector)
    {
        // Only pixel x and y are kept. The depth is dropped when the result is assigned to the
        // Vector2.
        tmpScreenVector = camera.WorldToScreenPoint(inVector);
        l = tmpScreenVector.x;
        r = tmpScreenVector.x;
        b = tmpScreenVector.y;
        t = tmpScreenVector.y;
    }

    void MinMaxFromVector(Vector3 inVector)
    {
        tmpScreenVector = camera.WorldToScreenPoint(inVector);
        l = Mathf.Min(l, tmpScreenVector.x);
        r = Mathf.Max(r, tmpScreenVector.x);
        b = Mathf.Min(b, tmpScreenVector.y);
        t = Mathf.Max(t, tmpScreenVector.y);
    }

    void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            // Alpha blending with no depth write or culling, and vertex colours bound through, so
            // GL.Color decides the line colour. HideAndDontSave keeps the material and shader out
            // of the hierarchy and out of scene saving and unloading.
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
            "SubShader { Pass { " +
            "    Blend SrcAlpha OneMinusSrcAlpha " +
            "    ZWrite Off Cull Off Fog { Mode Off } " +
            "    BindChannels {" +
            "      Bind \"vertex\", vertex Bind \"color\", color }" +
            "} } }");
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    void OnPostRender()
    {
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        // A pixel matrix lets the vertices use the same screen-pixel units as l, r, b and t. Push
        // and Pop restore the previous matrices afterwards.
        GL.LoadPixelMatrix();
        GL.Color(Color.black);
        GL.Begin(GL.LINES);
        for (int i = 0; i < horizontalLines; i++)
        {
            GL.Vertex3(0f, hStart + i * (t - b), 0f);
            GL.Vertex3(Screen.width, hStart + i * (t - b), 0f);
        }

        for (int i = 0; i < verticalLines; i++)
        {
            GL.Vertex3(vStart + i * (r - l), 0f, 0f);
            GL.Vertex3(vStart + i * (r - l), Screen.height, 0f);
        }
        GL.End();
        GL.PopMatrix();
    }

    void OnDrawGizmosSelected()
    {
        // The corners are drawn 2 units in front of the camera.
        Gizmos.DrawSphere(camera.ScreenToWorldPoint(new Vector3(l, b, 2f)), 0.02f);
        Gizmos.DrawSphere(camera.ScreenToWorldPoint(new Vector3(r, b, 2f)), 0.02f);
        Gizmos.DrawSphere(camera.ScreenToWorldPoint(new Vector3(l, t, 2f)), 0.02f);
        Gizmos.DrawSphere(camera.ScreenToWorldPoint(new Vector3(r, t, 2f)), 0.02f);
    }
}
