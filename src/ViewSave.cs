/*
 * Stores a numbered slot's camera pose, light angles and a captured texture through ES2, one entry
 * per field. Each entry's key joins the file name, the slot index and the field name. The indexed
 * constructors load at once, and missing entries come back as default values. ModelViewSave adds
 * model and material indices and defaults to the "model" file.
 */
using UnityEngine;

public class ViewSave
{
	protected int index;
	public Texture2D capture;
	public Vector3 cam_Position = Vector3.up;
	public Vector3 cam_Rotation = Vector3.zero;
	public float cam_Distance = 2.0f;
	public Vector2 light_Angles = Vector2.zero;
	protected string file = "view";

	public ViewSave() {}
	public ViewSave( int inIndex )
	{
		index = inIndex;
		Restore();
	}
	public ViewSave( int inIndex, string inFile )
	{
		file = inFile;
		index = inIndex;
		Restore();
	}

	public void Backup()
	{
		BackupSingleData(cam_Position, "cam_Position");
		BackupSingleData(cam_Rotation, "cam_Rotation");
		BackupSingleData(cam_Distance, "cam_Distance");
		BackupSingleData(light_Angles, "light_Angles");
		BackupSingleData(capture, "capture");	
	}
	
	public void BackupSingleData (object input, string tag)
	{
		tag = "-" + tag;
		// The key has the form file.sav?tag=index-name. For file "view", slot 3 and cam_Position
		// this gives view.sav?tag=3-cam_Position.
		ES2.Save(input, file + ".sav?tag=" + index + tag);
	}
	
	public void Restore()
	{
		cam_Position = RestoreSingleData<Vector3>("cam_Position");
		cam_Rotation = RestoreSingleData<Vector3>("cam_Rotation");
		cam_Distance = RestoreSingleData<float>("cam_Distance");
		light_Angles = RestoreSingleData<Vector2>("light_Angles");
		capture = RestoreSingleData<Texture2D>("capture");
	}
	
	public T RestoreSingleData<T>(string tag)
	{
		tag = "-" + tag;
		// A missing entry gives default(T), such as 0 for cam_Distance or null for capture,
		// instead of the field initializers.
		if (ES2.Exists(file + ".sav?tag=" + index + tag))
			return ES2.Load<T>(file + ".sav?tag=" + index + tag);
		else
			return default(T);
	}
}

public class ModelViewSave: ViewSave
{
	public int modelIndex = 0;
	public int materialIndex = 0;

	public ModelViewSave() {}
	/// <summary>
	/// The parameterless base constructor runs first. This Restore is then the derived one, so the
	/// model and material indices load too.
	/// </summary>
	public ModelViewSave( int inIndex )
	{
		file = "model";
		index = inIndex;
		Restore();
	}
	public ModelViewSave(int inIndex, string inFile)
	{
		file = inFile;
		index = inIndex;
		Restore();
	}

	/// <summary>
	/// The new modifier hides the base methods, so the extra indices are saved or loaded only
	/// through a ModelViewSave-typed reference.
	/// </summary>
	new public void Backup()
	{
		base.Backup();
		BackupSingleData(modelIndex, "modelIndex");
		BackupSingleData(materialIndex, "materialIndex");
	}
	new public void Restore()
	{
		base.Restore();
		modelIndex = RestoreSingleData<int>("modelIndex");
		materialIndex = RestoreSingleData<int>("materialIndex");
	}
}
