/*
 * Builds and switches between five alternative renderings of one anatomy model: skin, coloured
 * muscles, grey muscles, silhouette and volume boxes. Awake replaces each field with a scene
 * object. An assigned field becomes a fresh copy and an empty one becomes an empty named object.
 * Each is parented under this object at zero offset and no rotation, then skin is shown. SwitchTo
 * leaves exactly one of the five active, because each field is tied to one of the enum's five
 * values.
 */
using UnityEngine;

public class AnatomyModel : MonoBehaviour
{
    public GameObject skin;
    public GameObject musclesColor;
    public GameObject musclesGrey;
    public GameObject silhouette;
    public GameObject volumeBoxes;
	/// <summary>
	/// Points in this model's local space, by default a single point at the origin.
	/// AnatomyModelsHandler hands out a clone of them, and GridHandler turns that clone into world
	/// space.
	/// </summary>
	public Vector3[] ReferencePoints=new Vector3[]{Vector3.zero};
	void Awake()
	{
        // After this block the field refers to the copy, never the assigned asset, so SwitchTo
        // toggles scene objects. The empty fallback means SwitchTo never meets a null field.
        if (skin == null)
            skin = new GameObject("skin");
        else
            skin = Instantiate(skin) as GameObject;
        // The parent is set before the local values, so zero offset and identity rotation are
        // measured from this object's own origin and axes.
        skin.transform.parent = transform;
        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;

        if (musclesColor == null)
            musclesColor = new GameObject("musclesColor");
        else
            musclesColor = Instantiate(musclesColor) as GameObject;
        musclesColor.transform.parent = transform;
        musclesColor.transform.localPosition = Vector3.zero;
        musclesColor.transform.localRotation = Quaternion.identity;

        if (musclesGrey == null)
            musclesGrey = new GameObject("musclesGrey");
        else
            musclesGrey = Instantiate(musclesGrey) as GameObject;
        musclesGrey.transform.parent = transform;
        musclesGrey.transform.localPosition = Vector3.zero;
        musclesGrey.transform.localRotation = Quaternion.identity;

        if (silhouette == null)
            silhouette = new GameObject("silhouette");
        else
            silhouette = Instantiate(silhouette) as GameObject;
        silhouette.transform.parent = transform;
        silhouette.transform.localPosition = Vector3.zero;
        silhouette.transform.localRotation = Quaternion.identity;

        if (volumeBoxes == null)
            volumeBoxes = new GameObject("volumeBoxes");
        else
            volumeBoxes = Instantiate(volumeBoxes) as GameObject;
        volumeBoxes.transform.parent = transform;
        volumeBoxes.transform.localPosition = Vector3.zero;
        volumeBoxes.transform.localRotation = Quaternion.identity;

		// Start on the skin view. AnatomyModelsHandler then reapplies its own current view when it
		// activates a model.
		SwitchTo( AnatomyViewData.ViewTypes.Skin );
	}

	/// <summary>
	/// Each object's active flag is the result of comparing against its own view value. For
	/// example, MusclesGrey switches on only musclesGrey and switches the other four off.
	/// </summary>
	public void SwitchTo(AnatomyViewData.ViewTypes viewType)
	{
		skin.SetActive( viewType == AnatomyViewData.ViewTypes.Skin );
        musclesColor.SetActive(viewType == AnatomyViewData.ViewTypes.MusclesColor);
        musclesGrey.SetActive(viewType == AnatomyViewData.ViewTypes.MusclesGrey);
        silhouette.SetActive(viewType == AnatomyViewData.ViewTypes.Silhouette);
        volumeBoxes.SetActive(viewType == AnatomyViewData.ViewTypes.VolumeBoxes);
	}
}
