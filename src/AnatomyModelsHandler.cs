/*
 * Keeps a set of AnatomyModel instances, of which only one is active at a time. The chosen view
 * type carries over when the user moves to another model. Awake swaps every array entry for a
 * scene copy and shows model 0. Next and previous wrap around the ends of the array. The SwitchTo_
 * wrappers fix the view argument, and GetCurrentReference hands GridHandler a copy of the current
 * model's points.
 */
using UnityEngine;

public class AnatomyModelsHandler : MonoBehaviour {
    public AnatomyModel[] anatomyModels;
    public int currentModelIndex = 0;
    public AnatomyViewData.ViewTypes currentViewType = AnatomyViewData.ViewTypes.Skin;

    private void Awake() 
    {
        //copy prefab references, so they're kinda instantiated
        GameObject go;
        // Each entry is overwritten with the copy's component, so every later call acts on the
        // copies. With an empty array the loop is skipped, and SwitchToModel(0) returns at once.
        for (int i = 0; i < anatomyModels.Length; i++)
        {
            go = Instantiate(anatomyModels[i].gameObject) as GameObject;
            go.transform.localRotation = Quaternion.identity;
            anatomyModels[i] = go.GetComponent<AnatomyModel>();
        }
        SwitchToModel(0);
    }

    public void SwitchToModel(int index)
    {
        // An out-of-range index is ignored and leaves currentModelIndex and the active models
        // unchanged.
        if (index < 0 || index >= anatomyModels.Length)
            return;
        for (int i = 0; i < anatomyModels.Length; i++)
            anatomyModels[i].gameObject.SetActive(i == index);
        currentModelIndex = index;
        // The stored view type is applied here, so a model shown later picks up a view chosen
        // while it was hidden.
        anatomyModels[index].SwitchTo( currentViewType );
    }

    public void SwitchToNext()
    {
        // Wraps forward. With 3 models, index 2 gives (2+1)%3 = 0.
        SwitchToModel((currentModelIndex + 1) % anatomyModels.Length);
    }

    public void SwitchToPrevious()
    {
        // Adding Length keeps the operand non-negative before the modulo. With 3 models, index 0
        // gives (0+3-1)%3 = 2.
        SwitchToModel((currentModelIndex + anatomyModels.Length - 1) % anatomyModels.Length);
    }

    public void SwitchTo( AnatomyViewData.ViewTypes viewType )
    {
		// Only the current model changes now. The others receive the stored value when
		// SwitchToModel next shows them.
		anatomyModels[currentModelIndex].SwitchTo( viewType );
        currentViewType = viewType;
	}

	public void SwitchTo_Skin()
	{
		SwitchTo( AnatomyViewData.ViewTypes.Skin );
	}

    public void SwitchTo_Muscles_Color()
    {
        SwitchTo(AnatomyViewData.ViewTypes.MusclesColor);
    }

    public void SwitchTo_Muscles_Grey()
    {
        SwitchTo(AnatomyViewData.ViewTypes.MusclesGrey);
    }

    public void SwitchTo_Silhouette()
    {
        SwitchTo(AnatomyViewData.ViewTypes.Silhouette);
    }

    public void SwitchTo_Volume_Boxes()
    {
        SwitchTo(AnatomyViewData.ViewTypes.VolumeBoxes);
    }

    public AnatomyModel currentModel
    {
        get { return anatomyModels[currentModelIndex]; }
    }

    /// <summary>
    /// A copy, so GridHandler can convert it in place and the model's own points stay as they are.
    /// </summary>
    public Vector3[] GetCurrentReference()
    {
        return (Vector3[])currentModel.ReferencePoints.Clone();
    }
}
