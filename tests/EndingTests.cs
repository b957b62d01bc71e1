/*
 * Drives a started game and checks how a run ends and how two level props behave. The figure named
 * Siluett keeps pace 25 units ahead of the camera until the camera jumps far on. Touching it
 * leads, over about four seconds, to the restart screen with time stopped. Pickups change their x
 * scale in half-unit steps when run into, and the fog volume gets a 32-cube gradient mask.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;

public class EndingTests : Game
{
    [Fact]
    public void MeetingTheSiluettEndsTheGame()
    {
        Play("Ann", 0);
        Do("wait 0.5");
        var camera = GameObject.Find("Camera").transform;
        var siluett = GameObject.Find("Siluett").transform;
        Assert.Equal(camera.position.z + 25, siluett.position.z, 3);
        var z = siluett.position.z;
        camera.position = new Vector3(0, 3, 160);
        Do("wait 0.5");
        // After the camera jumps to z 160, the Siluett no longer moves with it.
        Assert.Equal(z, siluett.position.z);

        GameObject.Find("Player").transform.position = siluett.position;
        Do("wait 1");
        Assert.Equal("Siluett", Find<Animator>("Player").state);
        // One second after contact, the fade image is about a third opaque.
        Assert.InRange(Find<Image>("Fade").color.a, 0.25f, 0.35f);
        Assert.Equal("EyeLight", Find<Renderer>("Monster").material.name);
        Do("wait 1.1");
        Assert.Equal("EyeLightGreen", Find<Renderer>("Monster").material.name);
        Assert.Null(GameObject.Find("PauseUI"));
        Do("wait 2");
        Assert.Equal("Restart", Find<Image>("ResumeRestart").sprite.name);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void APickupGrowsAndShrinksWhenRunInto()
    {
        Play("Ann", 0);
        var pickups = Object.FindObjectsOfType<LevelUp>().OrderBy(p => p.transform.position.x).ToArray();
        var scales = new List<float>();
        RepairAll();
        Assert.True(WaitFor(() =>
        {
            // A scale is recorded only when it differs from the last one. The first reading of 1
            // differs from the empty list's default of 0, so the list opens with 1.
            if (pickups[0] && pickups[0].transform.localScale.x != scales.LastOrDefault()) scales.Add(pickups[0].transform.localScale.x);
            return !pickups[0];
        }));
        Assert.Equal(new[] { 1, 1.5f, 2, 2.5f, 3, 3.5f, 4, 4.5f, 5, 4.5f, 4, 3.5f, 3, 2.5f, 2, 1.5f, 1 }, scales);
        Assert.True(pickups[1]);

        RepairAll();
        Assert.True(WaitFor(() => !pickups[1]));
        Assert.True(GameObject.Find("Camera").transform.position.z > pickups[1].transform.position.z);
        Assert.Equal(1, pickups[1].transform.localScale.x);
    }

    [Fact]
    public void TheFogGetsAGradientMask()
    {
        Play("Ann", 0);
        var mask = (Texture3D)Find<DensityVolume>("Fog").parameters.volumeMask;
        Assert.Equal("Texture3D 32x32x32 Alpha8", mask.ToString());
        var pixels = mask.GetPixels();
        foreach (var (x, y, z) in new[] { (31, 0, 0), (0, 31, 0), (0, 0, 31), (5, 10, 20) })
        {
            // Pixels run x fastest, then y, then z. For example, (5, 10, 20) sits at 5 + 320 +
            // 20480 = 20805 and should hold 5/31, 10/31 and 20/31.
            var color = pixels[x + y * 32 + z * 1024];
            Assert.Equal(new[] { x / 31f, y / 31f, z / 31f, 1 }, new[] { color.r, color.g, color.b, color.a }, (a, b) => System.Math.Abs(a - b) < 1e-6);
        }
    }
}
