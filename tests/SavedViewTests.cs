/*
 * Round-trips view saves through the ES2 stub's text files. A ModelViewSave or ViewSave is built
 * with an index and a file path, its fields are set, and Backup writes them. A new instance with
 * the same index reads them back. Tags carry the index as a prefix, as the written line shows, so
 * several indices share one file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavedViewTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty temporary folder.
    /// </summary>
    string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "view");

    [Fact]
    public void Backup_ThenConstructingWithTheIndexLoadsTheViewBack()
    {
        ModelViewSave view = new ModelViewSave(3, file);
        view.cam_Position = new Vector3(1f, 2f, 3f);
        view.cam_Rotation = new Vector3(10f, 20f, 0f);
        view.cam_Distance = 1.5f;
        view.light_Angles = new Vector2(30f, 300f);
        view.capture = new Texture2D(64, 48);
        view.modelIndex = 2;
        view.materialIndex = 1;
        view.Backup();

        ModelViewSave loaded = new ModelViewSave(3, file);
        Assert.Equal("(1.00, 2.00, 3.00)", loaded.cam_Position.ToString());
        Assert.Equal("(10.00, 20.00, 0.00)", loaded.cam_Rotation.ToString());
        Assert.Equal(1.5f, loaded.cam_Distance);
        Assert.Equal(300f, loaded.light_Angles.y);
        Assert.Equal(48, loaded.capture.height);
        Assert.Equal(2, loaded.modelIndex);
        Assert.Equal(1, loaded.materialIndex);
        // The stub writes a Vector3 as invariant floats joined by spaces, under a tag made of the
        // index and the field name.
        Assert.Equal("3-cam_Position=1 2 3", File.ReadAllLines(file + ".sav")[0]);
    }

    [Fact]
    public void ATagNeverSavedLoadsAsDefault()
    {
        new ViewSave(3, file).Backup();
        ViewSave other = new ViewSave(4, file);
        Assert.Equal("(0.00, 0.00, 0.00)", other.cam_Position.ToString());
        Assert.Equal(0f, other.cam_Distance);
        // Capture was null when the view was backed up, and the stub drops the tag of a null
        // value, so it loads back as null.
        Assert.Null(new ViewSave(3, file).capture);
    }

    [Fact]
    public void AModelViewThroughAViewSaveReferenceBacksUpOnlyTheBaseFields()
    {
        ModelViewSave model = new ModelViewSave(1, file);
        model.modelIndex = 2;
        model.cam_Distance = 3f;
        ViewSave view = model;
        view.Backup();
        ModelViewSave loaded = new ModelViewSave(1, file);
        Assert.Equal(3f, loaded.cam_Distance);
        Assert.Equal(0, loaded.modelIndex);
    }
}
