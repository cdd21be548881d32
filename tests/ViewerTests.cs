/*
 * Drives a fresh Host one frame at a time with the text lines the program reads, and checks the
 * scene after each Step. The tests cover model switching and display modes, one-finger orbit,
 * two-finger pan and zoom, the pan target's fade, grid lines, the light's angles and dials, and
 * the logs for a missing setup. Touches hold only for the frame of their own line, so a gesture is
 * a run of lines and an empty line lifts the fingers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the example's scene frame by frame, as the program does. At 1024 x 768, distance 2 and
/// field of view 60, a pixel is 2 * 2 * tan(30) / 768 units at the pivot.
/// </summary>
public class ViewerTests
{
    /// <summary>
    /// 2 × 2 × tan 30° = 2.3094, and divided by 768 that gives 0.0030070.
    /// </summary>
    const float unitsPerPixel = 0.0030070f;
    /// <summary>
    /// The Host constructor clears the shared scene and resets screen, time and touches, so no
    /// objects or input carry over from another test.
    /// </summary>
    Host host = new Host();

    /// <summary>
    /// Only x and y are checked, to 0.01°. eulerAngles lie in [0, 360), so a small negative
    /// expected angle has to be written as 360 minus it.
    /// </summary>
    static void AssertEuler(float x, float y, Vector3 euler)
    {
        Assert.Equal(x, euler.x, 0.01f);
        Assert.Equal(y, euler.y, 0.01f);
    }

    /// <summary>
    /// The stub Debug writes to Console.Error. The finally block puts the real writer back even
    /// when the action throws.
    /// </summary>
    static string ErrorsOf(Action action)
    {
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }

    /// <summary>
    /// Each Step is one frame of the 0.1 s deltaTime, so 10 frames make a second.
    /// </summary>
    void Repeat(string line, int frames)
    {
        for (int i = 0; i < frames; i++)
            host.Step(line);
    }

    [Fact]
    public void Models_WrapAroundIgnoreAnIndexOutOfRangeAndKeepTheMode()
    {
        // Silhouette mode carries over when previous wraps from model 0 to model 2. Next then
        // wraps 2 back to 0, and index 3, past the three models, leaves model 0 shown.
        host.Step("SwitchTo_Silhouette");
        host.Step("SwitchToPrevious");
        Assert.Equal(2, host.models.currentModelIndex);
        Assert.True(host.models.currentModel.silhouette.activeSelf);
        Assert.False(host.models.anatomyModels[0].gameObject.activeSelf);
        host.Step("SwitchToNext");
        Assert.Equal(0, host.models.currentModelIndex);
        host.Step("SwitchToModel 3");
        Assert.Equal(0, host.models.currentModelIndex);
        Assert.True(host.models.anatomyModels[0].gameObject.activeSelf);
    }

    [Fact]
    public void DisplayModes_LeaveExactlyOneVariantVisible_PlaceholderWhereNoneIsAssigned()
    {
        // The Infant was built without volume boxes, so the last mode shows an object named
        // volumeBoxes placed under the model.
        host.Step("SwitchToModel 2");
        string[] buttons = { "SwitchTo_Skin", "SwitchTo_Muscles_Color", "SwitchTo_Muscles_Grey", "SwitchTo_Silhouette", "SwitchTo_Volume_Boxes" };
        for (int i = 0; i < buttons.Length; i++)
        {
            host.Step(buttons[i]);
            AnatomyModel m = host.models.currentModel;
            GameObject[] variants = { m.skin, m.musclesColor, m.musclesGrey, m.silhouette, m.volumeBoxes };
            Assert.Equal(new[] { i }, Enumerable.Range(0, 5).Where(v => variants[v].activeSelf));
        }
        Assert.Equal("volumeBoxes", host.models.currentModel.volumeBoxes.name);
        Assert.Equal(host.models.currentModel.transform, host.models.currentModel.volumeBoxes.transform.parent);
    }

    [Fact]
    public void Orbit_YawsAboutUpAndPitchesByTheFieldOfView()
    {
        // Touch-down, then a 60 px move that passes the threshold without turning, then (100,
        // 100). Only the last move turns the pivot: about 10.42° of pitch and 5.86° of yaw.
        host.Step("500 400");
        host.Step("560 400");
        host.Step("660 500");
        // 100 px of 1024 at 60 degrees; vertically 100 px of 768, times the aspect ratio.
        AssertEuler(100f / 768f * 1024f / 768f * 60f, 100f / 1024f * 60f, host.cameraController.transform.localEulerAngles);
    }

    [Fact]
    public void Orbit_StartsOnlyBeyondTheThresholdInInches()
    {
        // 0.2 in at 132 dpi is 26.4 px.
        host.Step("500 400");
        host.Step("525 400");
        host.Step("500 400");
        host.Step("525 400");
        AssertEuler(0f, 0f, host.cameraController.transform.localEulerAngles);
        // Moves of 25 px from the touch-down point stay under 26.4 px. At 528 the finger is 28 px
        // away, which starts the orbit with no turn. The next 100 px yaw it 5.86°.
        host.Step("528 400");
        host.Step("628 400");
        AssertEuler(0f, 100f / 1024f * 60f, host.cameraController.transform.localEulerAngles);
    }

    [Fact]
    public void Pan_MovesThePivotWithTheFingers()
    {
        // The midpoint goes from (500, 400) to (400, 500) with the spread held at 200, so there is
        // no zoom. The pivot shifts by the whole move, about 0.30 units on each axis.
        host.Step("400 400 600 400");
        host.Step("400 450 600 450");
        host.Step("300 500 500 500");
        Vector3 p = host.cameraController.transform.localPosition;
        // The camera looks back along -z, so its right is the pivot's -x.
        Assert.Equal(-100f * unitsPerPixel, p.x, 0.001f);
        Assert.Equal(1f - 100f * unitsPerPixel, p.y, 0.001f);
        Assert.Equal(0f, p.z, 0.001f);
    }

    [Fact]
    public void Pan_KeepsTheHeightAndHorizontalDistanceWithinBounds()
    {
        // A 700 px right and 600 px up move is worth about 2.1 and 1.8 units. The height 1 − 1.8
        // is held at −0.5 and the distance at 2. A new drag 1100 px down would raise the pivot to
        // about 2.8, so it is held at 2.5.
        host.Step("100 100 300 100");
        host.Step("100 130 300 130");
        host.Step("800 700 1000 700");
        Vector3 p = host.cameraController.transform.localPosition;
        Assert.Equal(-0.5f, p.y, 0.001f);
        Assert.Equal(2f, Mathf.Sqrt(p.x * p.x + p.z * p.z), 0.001f);
        Repeat("", 2);
        host.Step("100 700 300 700");
        host.Step("100 -400 300 -400");
        Assert.Equal(2.5f, host.cameraController.transform.localPosition.y, 0.001f);
    }

    [Fact]
    public void PanTarget_FadesInWaitsAfterReleaseThenFadesOutAndHides()
    {
        ParticleRenderer target = host.cameraController.GetComponent<ParticleRenderer>();
        // Alpha is 0.33 one frame after the target shows. After the fingers lift, it stays at 0.5
        // for 2.9 s, drops partway 1.1 s later, and is hidden 2 s after that.
        host.Step("400 400 600 400");
        host.Step("400 450 600 450");
        Assert.True(target.enabled);
        host.Step("400 460 600 460");
        Assert.Equal(0.5f / 1.5f, target.material.GetColor("_TintColor").a, 0.01f);
        host.Step("400 470 600 470");
        Repeat("", 29);
        Assert.True(target.enabled);
        Assert.Equal(0.5f, target.material.GetColor("_TintColor").a, 0.01f);
        Repeat("", 11);
        Assert.InRange(target.material.GetColor("_TintColor").a, 0.05f, 0.45f);
        Repeat("", 20);
        Assert.False(target.enabled);
    }

    [Fact]
    public void Zoom_MovesTheCameraInverselyToTheSpreadWithinBounds()
    {
        // The distance is the old distance times the old spread divided by the new spread. 2 ×
        // 200/400 = 1. 1 × 400/20 = 20 is held at 5. 5 × 20/5000 = 0.02 is held at 0.1.
        host.Step("400 400 600 400");
        host.Step("300 400 700 400");
        Assert.Equal(1f, host.cameraController.controlledCamera.transform.localPosition.z, 0.001f);
        host.Step("490 400 510 400");
        Assert.Equal(5f, host.cameraController.controlledCamera.transform.localPosition.z, 0.001f);
        host.Step("0 400 5000 400");
        Assert.Equal(0.1f, host.cameraController.controlledCamera.transform.localPosition.z, 0.001f);
    }

    [Fact]
    public void ResetCamera_ReturnsToTheStartPose()
    {
        host.Step("500 400");
        host.Step("600 500");
        host.Step("700 600");
        host.Step("");
        host.Step("400 400 600 400");
        host.Step("300 450 700 450");
        host.Step("ResetCamera");
        Assert.Equal("(0.00, 1.00, 0.00)", host.cameraController.transform.localPosition.ToString());
        AssertEuler(0f, 0f, host.cameraController.transform.localEulerAngles);
        Assert.Equal(2f, host.cameraController.controlledCamera.transform.localPosition.z, 0.001f);
    }

    /// <summary>
    /// 602.7 − 401.1 ≈ 202 px and 679.6 − 81.7 ≈ 598 px set the line spacings.
    /// </summary>
    [Fact]
    public void Grid_DrawsLinesSpacedByTheModelsBoxOnScreenOneThroughItsEdge()
    {
        // The corners (-0.3, 0, -0.2) and (0.3, 1.8, 0.2) seen from (0, 1, 2) looking along -z fall
        // at x 401.1 and 602.7, y 81.7 and 679.6.
        Assert.EndsWith("grid 6 vertical from 199 every 202, 2 horizontal from 81 every 598", host.Step("enable GridHandler"));
    }

    [Fact]
    public void Grid_WithoutReferencePointsLogsAndSwitchesItselfOff()
    {
        // With an empty array the grid has nothing to measure.
        host.models.currentModel.ReferencePoints = new Vector3[0];
        Assert.Contains("Reference points missing", ErrorsOf(() => host.Step("enable GridHandler")));
        Assert.False(host.grid.enabled);
    }

    [Fact]
    public void Grid_GetReferenceAgainLeavesTheModelsPointsAsTheyAre()
    {
        // The points stay local after the models object moves 0.5, and a second GetReference
        // redraws the same grid.
        host.models.transform.localPosition = new Vector3(0.5f, 0f, 0f);
        string once = host.Step("enable GridHandler");
        Assert.Equal(once, host.Step("GetReference"));
        Assert.Equal(-0.3f, host.models.currentModel.ReferencePoints[0].x);
    }

    [Fact]
    public void Light_TurnsWithADragAndItsDialsFollowTheCamerasYaw()
    {
        // The light counts both moves, while the camera yaws only on the second. That gives turn =
        // 11.72° and vertical 45 − 11.72 = 33.28. Horizontal is 20 − 23.44, which wraps to 356.56.
        // The horizontal dial reads 356.56 − 90 + 5.86 = 272.42.
        host.Step("enable LightController");
        host.Step("500 400");
        host.Step("600 300");
        host.Step("700 300");
        // Twice the field of view a screen width; vertically divided by the aspect ratio.
        float turn = 120f * 100f / 1024f, yaw = 60f * 100f / 1024f;
        LightController light = host.lightController;
        Assert.Equal(45f - turn, light.verticalAngle, 0.01f);
        Assert.Equal(20f - 2f * turn + 360f, light.horizontalAngle, 0.01f);
        AssertEuler(360f - light.verticalAngle, 360f - light.horizontalAngle, light.transform.localEulerAngles);
        Assert.Equal(light.verticalAngle, light.verticalController.localEulerAngles.z, 0.01f);
        Assert.Equal(light.horizontalAngle - 90f + yaw, light.horizontalController.localEulerAngles.z, 0.01f);
        Assert.Equal(yaw, light.horizontalSilhouette.localEulerAngles.z, 0.01f);
    }

    [Fact]
    public void Light_ClampsTheVerticalAngle()
    {
        // A 700 px move up adds about 82°, so 45 would become 127, which is held at 90.
        host.Step("enable LightController");
        host.Step("500 50");
        host.Step("500 750");
        Assert.Equal(90f, host.lightController.verticalAngle, 0.01f);
    }

    [Fact]
    public void Light_ShowsItsDialsWhileEnabledAndResetsToTheStartAngles()
    {
        Assert.False(host.lightController.verticalButton.activeSelf);
        host.Step("enable LightController");
        Assert.True(host.lightController.verticalButton.activeSelf && host.lightController.horizontalButton.activeSelf);
        host.Step("500 400");
        host.Step("600 300");
        host.Step("Reset");
        Assert.Equal(45f, host.lightController.verticalAngle);
        Assert.Equal(20f, host.lightController.horizontalAngle);
        host.Step("disable LightController");
        Assert.False(host.lightController.verticalButton.activeSelf || host.lightController.horizontalButton.activeSelf);
    }

    [Fact]
    public void NoCamera_LogsAWarningAndSwitchesTheControllerOff()
    {
        // This is a rig of its own with no child camera. Activating it wakes the controller, and
        // the rig ends inactive.
        GameObject rig = new GameObject("Camera rig");
        rig.SetActive(false);
        rig.AddComponent<CameraController>();
        rig.AddComponent<ParticleRenderer>();
        Assert.Contains("No camera", ErrorsOf(() => rig.SetActive(true)));
        Assert.False(rig.activeSelf);
    }
}
