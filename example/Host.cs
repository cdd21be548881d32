using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the part of Unity and the app's scene: builds in code the objects the scene would hold,
/// then steps one frame per input line and tells what the screen would show.
/// </summary>
public class Host
{
    public AnatomyModelsHandler models;
    public CameraController cameraController;
    public GridHandler grid;
    public LightController lightController;

    /// <summary>
    /// Each object is built inactive and activated once its fields are set, so Awake finds them set.
    /// </summary>
    public Host()
    {
        GameObject.scene.Clear();
        Screen.width = 1024;
        Screen.height = 768;
        Screen.dpi = 132;
        Time.deltaTime = 0.1f;
        Input.touches = new Touch[0];

        GameObject go = Inactive("Models");
        models = go.AddComponent<AnatomyModelsHandler>();
        models.anatomyModels = new[]
        {
            Model("Adult", new Vector3(0.3f, 1.8f, 0.2f), true),
            Model("Child", new Vector3(0.2f, 1.2f, 0.15f), true),
            Model("Infant", new Vector3(0.12f, 0.6f, 0.1f), false)
        };
        go.SetActive(true);

        go = Inactive("Camera rig");
        go.transform.localPosition = new Vector3(0f, 1f, 0f);
        cameraController = go.AddComponent<CameraController>();
        go.AddComponent<ParticleRenderer>().enabled = false;
        go.AddComponent<ParticleEmitter>();
        GameObject cam = new GameObject("Camera");
        cam.transform.parent = go.transform;
        cam.transform.localPosition = new Vector3(0f, 0f, 2f);
        cam.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        cam.AddComponent<Camera>();
        grid = cam.AddComponent<GridHandler>();
        grid.enabled = false;
        go.SetActive(true);

        go = Inactive("Light");
        lightController = go.AddComponent<LightController>();
        lightController.verticalButton = Inactive("Vertical button");
        lightController.horizontalButton = Inactive("Horizontal button");
        lightController.verticalController = new GameObject("Vertical dial").transform;
        lightController.horizontalController = new GameObject("Horizontal dial").transform;
        lightController.horizontalSilhouette = new GameObject("Silhouette dial").transform;
        lightController.enabled = false;
        go.SetActive(true);
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A model prefab whose reference points are two corners of its body's box; the variants are
    /// blank placeholders, and an incomplete model leaves its volume boxes unset.
    /// </summary>
    static AnatomyModel Model(string name, Vector3 corner, bool complete)
    {
        AnatomyModel model = Inactive(name).AddComponent<AnatomyModel>();
        model.skin = Inactive(name + " skin");
        model.musclesColor = Inactive(name + " muscles color");
        model.musclesGrey = Inactive(name + " muscles grey");
        model.silhouette = Inactive(name + " silhouette");
        if (complete)
            model.volumeBoxes = Inactive(name + " volume boxes");
        model.ReferencePoints = new[] { new Vector3(-corner.x, 0f, -corner.z), corner };
        return model;
    }

    /// <summary>
    /// One frame: "x y" or "x1 y1 x2 y2" holds fingers down, an empty line none; "enable NAME" or
    /// "disable NAME" toggles that component; any other word, with an optional whole number, is
    /// sent to every object that has that method.
    /// </summary>
    public string Step(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number;
        Input.touches = new Touch[0];
        if (words.Length > 0 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            float[] f = words.Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            Input.touches = Enumerable.Range(0, f.Length / 2).Select(i => new Touch { position = new Vector2(f[2 * i], f[2 * i + 1]) }).ToArray();
        }
        else if (words.Length > 1 && (words[0] == "enable" || words[0] == "disable"))
        {
            MonoBehaviour[] toggles = { grid, lightController, cameraController };
            toggles.First(b => b.GetType().Name == words[1]).enabled = words[0] == "enable";
        }
        else if (words.Length > 0)
        {
            object value = words.Length > 1 ? (object)int.Parse(words[1]) : null;
            foreach (Component c in new Component[] { models, cameraController, grid, lightController })
                c.gameObject.SendMessage(words[0], value);
        }
        MonoBehaviour.Run("Update");
        MonoBehaviour.Run("OnPostRender");
        return Describe();
    }

    string Describe()
    {
        AnatomyModel model = models.currentModel;
        GameObject[] variants = { model.skin, model.musclesColor, model.musclesGrey, model.silhouette, model.volumeBoxes };
        Transform pivot = cameraController.transform;
        ParticleRenderer target = cameraController.GetComponent<ParticleRenderer>();
        return string.Format(CultureInfo.InvariantCulture,
            "{0}: {1} | pivot {2} {3} | camera z {4:F2} | target {5} {6:F2} | light {7:F1} {8:F1} dials {9:F1} {10:F1} | {11}",
            model.gameObject.name, string.Join(", ", variants.Where(v => v.activeSelf).Select(v => v.name)),
            pivot.localPosition, pivot.localEulerAngles, cameraController.controlledCamera.transform.localPosition.z,
            target.enabled ? "shown" : "hidden", target.material.GetColor("_TintColor").a,
            lightController.verticalAngle, lightController.horizontalAngle,
            lightController.verticalController.localEulerAngles.z, lightController.horizontalController.localEulerAngles.z,
            grid.enabled ? "grid " + Lines("vertical", v => v.x) + ", " + Lines("horizontal", v => v.y) : "grid off");
    }

    /// <summary>
    /// Reads the last frame's lines from what GL was given: those whose two ends share that
    /// coordinate.
    /// </summary>
    static string Lines(string kind, Func<Vector3, float> along)
    {
        float[] at = Enumerable.Range(0, GL.vertices.Count / 2)
            .Where(i => along(GL.vertices[2 * i]) == along(GL.vertices[2 * i + 1]))
            .Select(i => along(GL.vertices[2 * i])).ToArray();
        return string.Format(CultureInfo.InvariantCulture, "{0} {1} from {2:F0} every {3:F0}", at.Length, kind, at.FirstOrDefault(), at.Length > 1 ? at[1] - at[0] : 0f);
    }
}
