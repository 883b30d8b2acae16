/*
 * Tests each small behaviour script on its own, building a one-off scene with Play.Scene and
 * Play.Add, then running frames or setting Screen, Input and touch values directly. Timings are
 * checked on both sides of a threshold, such as 0.9 and 1.1 seconds, so each assertion pins down
 * when a script acts. Screen and Input values are set statically, which is why the resizer test
 * puts the screen width back and the touch test clears its touches.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The scripts that any object may carry, each on an object in a scene of its own.</summary>
public class ScriptTests
{
    [Fact]
    public void HideByTimerHidesAfterItsTimerInUnscaledTime()
    {
        HideByTimer h = null;
        // The scene is built inside Play.Scene, so h is captured by the closure to reach the
        // script afterwards.
        Play.Scene(() => { h = Play.Add<HideByTimer>("banner"); });
        // Time is stopped, yet the object still hides between 0.9 and 1.1 seconds.
        Time.timeScale = 0;
        Play.Run(0.9f);
        Assert.True(h.gameObject.activeSelf);
        Play.Run(0.2f);
        Assert.False(h.gameObject.activeSelf);
    }

    [Fact]
    public void LookAtTurnsToThePlayerByYawOnly()
    {
        LookAt l = null;
        Play.Scene(() =>
        {
            l = Play.Add<LookAt>("turret");
            // The target is found by its Player tag at (5, 3, 5). With x and z equal, the yaw is
            // 45 degrees, and the height of 3 does not tilt the object.
            GameObject p = new GameObject("FPSController") { tag = "Player" };
            p.transform.position = new Vector3(5, 3, 5);
        });
        Play.Run();
        Assert.Equal(45, l.transform.eulerAngles.y, 2);
        Assert.Equal(0, l.transform.eulerAngles.x, 2);
    }

    [Fact]
    public void RotateSpinsADegreeAFrameAndBobs()
    {
        rotate r = null;
        Play.Scene(() => { r = Play.Add<rotate>("pickup"); });
        Play.Run(4 * Engine.frameTime);
        // The angle is checked to two decimals; the bob only has to move y away from zero.
        Assert.Equal(6, r.transform.eulerAngles.y, 2);
        Assert.NotEqual(0, r.transform.position.y);
    }

    [Fact]
    public void PositionerPutsTheObjectBackEveryTenSeconds()
    {
        positioner p = null;
        Play.Scene(() => { p = Play.Add<positioner>("dummy"); p.init = new Vector3(1, 2, 3); });
        Play.Run();
        // Twice over, the object moved to (9, 9, 9) stays there for 9.8 seconds and is back at
        // init by 10.1, so the reset repeats every ten seconds.
        for (int i = 0; i < 2; i++)
        {
            p.transform.localPosition = new Vector3(9, 9, 9);
            Play.Run(9.8f);
            Assert.Equal(new Vector3(9, 9, 9), p.transform.localPosition);
            Play.Run(0.3f);
            Assert.Equal(p.init, p.transform.localPosition);
        }
    }

    [Fact]
    public void BloodIsGoneThreeSecondsAfterStart()
    {
        bloodDelete b = null;
        Play.Scene(() => { b = Play.Add<bloodDelete>("blood"); });
        // The blood object is destroyed between 2.9 and 3.1 seconds, and a destroyed object tests
        // false.
        Play.Run(2.9f);
        Assert.True(b.gameObject);
        Play.Run(0.2f);
        Assert.False(b.gameObject);
    }

    [Fact]
    public void InitiateMakesOneCopyOfItsPrefabOnAwake()
    {
        Play.Scene(() =>
        {
            // The object passed to Engine.Prefab is not found by the tag search, so after a second
            // the clone is the only fx object.
            GameObject prefab = Engine.Prefab(new GameObject("effect") { tag = "fx" });
            Play.Add<initiate>("spawner").prefab = prefab;
        });
        Play.Run(1);
        Assert.Equal("effect(Clone)", Assert.Single(GameObject.FindGameObjectsWithTag("fx")).name);
    }

    [Fact]
    public void RandomSoundPlaysOneOfItsClipsASecondAfterStart()
    {
        RandomSound r = null;
        Play.Scene(() =>
        {
            r = Play.Add<RandomSound>("sndDeath");
            r.snd = r.gameObject.AddComponent<AudioSource>();
            r.sounds = new[] { new AudioClip(), new AudioClip() };
        });
        // The clip is already picked before a second passes, but playback starts between 0.9 and
        // 1.1 seconds.
        Play.Run(0.9f);
        Assert.Contains(r.snd.clip, r.sounds);
        Assert.False(r.snd.isPlaying);
        Play.Run(0.2f);
        Assert.True(r.snd.isPlaying);
    }

    [Fact]
    public void ShowHideShowsTheButtonsWhileAMenuIsActive()
    {
        ShowHide s = null;
        Play.Scene(() =>
        {
            s = Play.Add<ShowHide>("hud");
            // With menu[0] active and menu[1] inactive, one active menu is enough to show both
            // buttons; with none active, both are hidden.
            s.menu = new[] { new GameObject("pause"), new GameObject("options") };
            s.menu[1].SetActive(false);
            s.btn1 = new GameObject("btn1");
            s.btn2 = new GameObject("btn2");
            s.btn1.SetActive(false);
        });
        Play.Run();
        Assert.True(s.btn1.activeSelf && s.btn2.activeSelf);
        s.menu[0].SetActive(false);
        Play.Run();
        Assert.False(s.btn1.activeSelf || s.btn2.activeSelf);
    }

    [Fact]
    public void MaterialChangerPutsTheMaterialOnTheMesh()
    {
        MaterialChanger m = null;
        Play.Scene(() => { m = Play.Add<MaterialChanger>("bot"); m.meshObj = m.gameObject.AddComponent<SkinnedMeshRenderer>(); });
        Material skin = new Material();
        m.ChandeMaterial(skin);
        Assert.Same(skin, m.meshObj.material);
    }

    [Fact]
    public void ResizerScalesXByScreenAspectAndAgainOnKeyU()
    {
        GameObject btn = null;
        Play.Scene(() =>
        {
            // At 16:9 the button's x of 300 becomes 400 as the scene loads, and y stays at 50.
            Screen.width = 1920;
            Screen.height = 1080;
            btn = new GameObject("fire");
            btn.transform.position = new Vector3(300, 50, 0);
            Play.Add<Resizer>("canvas").btn = new[] { btn };
        });
        Assert.Equal(400, btn.transform.position.x, 2);
        Assert.Equal(50, btn.transform.position.y);
        // Changing only the width has no effect until U is pressed; after that, at 4:3, x returns
        // to 300.
        Screen.width = 1440;
        Play.Run();
        Assert.Equal(400, btn.transform.position.x, 2);
        Input.PressKey(KeyCode.U);
        Play.Run();
        Assert.Equal(300, btn.transform.position.x, 2);
        // The width is static, so it is set back for later tests.
        Screen.width = 1920;
    }

    [Fact]
    public void TouchCameraPansWithOneFingerZoomsAndTurnsWithTwo()
    {
        Camera cam = null;
        Play.Scene(() => { cam = Play.Add<Camera>("Main Camera"); cam.gameObject.AddComponent<TouchCamera>(); });
        Touch At(float x, float y) { return new Touch { position = new Vector2(x, y) }; }
        // A 100-pixel drag to the left with one finger pans the camera +x by 100 × 5 / 1080 × 2,
        // about 0.926.
        Input.touches = new[] { At(500, 500) };
        Play.Run();
        Input.touches = new[] { At(400, 500) };
        Play.Run();
        Assert.Equal(100 * 5f / 1080 * 2, cam.transform.position.x, 3);

        // Two fingers 200 apart on a horizontal line move to 400 apart on a vertical one. The
        // spread doubling leaves orthographicSize at 2.5, and the quarter turn leaves z at 270.
        Input.touches = new[] { At(860, 540), At(1060, 540) };
        Play.Run();
        Input.touches = new[] { At(960, 340), At(960, 740) };
        Play.Run();
        Input.touches = new Touch[0];
        Assert.Equal(2.5f, cam.orthographicSize, 3);
        Assert.Equal(270, cam.transform.localRotation.eulerAngles.z, 1);
    }

    [Fact]
    public void CharacterAnimatorPlaysRunWhileTheCharacterMoves()
    {
        Animator hands = null;
        Play.Scene(() =>
        {
            hands = Play.Add<Animator>("Model_Hands");
            // characteranimator on the FPS controller plays nothing while the character stands,
            // and plays Run on the hands' Animator once vertical input moves the character.
            GameObject fps = new GameObject("FPSController", typeof(CharacterController), typeof(FirstPersonController), typeof(characteranimator));
        });
        Play.Run();
        Assert.Null(hands.playing);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Play.Run();
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        Assert.Equal("Run", hands.playing);
    }
}
