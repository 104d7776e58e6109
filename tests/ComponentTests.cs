/*
 * Drives the game's MonoBehaviours one at a time. The tests build the objects a component needs or
 * reach singletons such as GameSoundManager, MyEventManager and DataObject through Instance. They
 * then advance the scene with Engine.Run for a span of seconds or Engine.Step for one frame, and
 * assert on volumes, texts, events, positions or whether an object still exists. Non-public
 * members are reached by reflection where no prefab or input would set them. Statics the tests
 * change, the option volumes and NGUI's current touch, are put back in Dispose so they cannot leak
 * into the next test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using ESwipe = SwipeDirection.ESwipe;
using EventType = MyEventManager.MyEventType;
using Music = GameSoundManager.GameMusic;
using Sound = GameSoundManager.GameSound;

public class ComponentTests : GameTest
{
    /// <summary>
    /// The option volumes and NGUI's current touch are statics that the tempo test and the joystick
    /// test change, so they are restored before the base teardown runs.
    /// </summary>
    public override void Dispose()
    {
        GameOption.musicVolume = GameOption.init_musicVolume;
        GameOption.soundVolume = GameOption.init_soundVolume;
        UICamera.currentTouchID = -1;
        UICamera.currentTouch = null;
        base.Dispose();
    }

    /// <summary>
    /// The music source is looked up by tag on each call, because a new track or a mute can replace
    /// or remove it; null means no object carries the tag, as after muting.
    /// </summary>
    static AudioSource MusicSource()
    {
        GameObject music = GameObject.FindGameObjectWithTag("MusicEffect");
        return music == null ? null : music.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Builds a wheel with an acceleration of 10 whose motion-vector renderer is on the same
    /// object, and returns that renderer's material, whose _MotionAmount the wheel tests read.
    /// </summary>
    static Material Wheel()
    {
        GameObject go = new GameObject("Wheel");
        go.AddComponent<Rigidbody>();
        ExampleWheelController wheel = go.AddComponent<ExampleWheelController>();
        wheel.acceleration = 10f;
        wheel.motionVectorRenderer = go.AddComponent<Renderer>();
        return wheel.motionVectorRenderer.material;
    }

    static float Motion(Material material)
    {
        return material.GetFloat(Shader.PropertyToID("_MotionAmount"));
    }

    static void Press(UIJoystick joystick, bool pressed)
    {
        // OnPress is non-public, so it is invoked by reflection with the pressed flag, the way
        // NGUI would call it on a touch.
        typeof(UIJoystick).GetMethod("OnPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(joystick, new object[] { pressed });
    }

    [Fact]
    public void Job22_MusicFadesInAndEffectPlays()
    {
        GameSoundManager sound = GameSoundManager.Instance;
        sound.PlayMusic(Music.bgm_main);
        Engine.Run(0.5f);
        // Half a second into the fade-in the volume is still partway to its target.
        Assert.InRange(sound.GetMusicVolume(), 0.05f, 0.2f);

        Engine.Run(1.5f);

        // The target is the default music option of 30 scaled by 0.01, reached within two seconds
        // in all.
        Assert.Equal(0.3f, sound.GetMusicVolume(), 3);
        Assert.Equal("bgm_main", MusicSource().clip.name);
        Assert.True(MusicSource().isPlaying);
        // Effects use the default sound option of 50, giving 50 * 0.01 = 0.5.
        Assert.Equal(0.5f, sound.PlaySFX(Sound.shoot).GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void Sound_NewTrackReplacesOldAndMuteStopsMusic()
    {
        GameSoundManager sound = GameSoundManager.Instance;
        sound.PlayMusic(Music.bgm_main, 0.5f);
        Engine.Run(1f);
        AudioSource first = MusicSource();
        // The second argument scales the target volume: 0.3 * 0.5 = 0.15.
        Assert.Equal(0.15f, first.volume, 3);

        sound.PlayMusic(Music.bgm_play);
        Engine.Step();
        // One frame after a new track starts, the old source has begun fading out but still
        // exists.
        Assert.True(first != null && first.volume < 0.15f);
        Engine.Run(1.5f);
        // Assert.Null would not do here: the C# reference is kept, and only UnityEngine.Object's
        // overloaded == reports a destroyed object as null; the same holds for every such check
        // below.
        Assert.True(first == null);
        Assert.Equal(0.3f, sound.GetMusicVolume(), 3);

        // A music volume set to 0 is undone by unmuting, which fades back up to the 0.3 of the
        // music option.
        sound.SetMusicVolume(0f);
        sound.MuteMusic(false);
        Engine.Run(1.5f);
        Assert.Equal(0.3f, sound.GetMusicVolume(), 3);

        sound.MuteMusic(true);
        Engine.Run(1.5f);
        // While muted, PlayMusic creates no music source, yet the track is kept for the unmute
        // below.
        sound.PlayMusic(Music.bgm_main);
        Engine.Step();
        Assert.Null(MusicSource());

        // Unmuted, the last track plays and fades in again.
        sound.MuteMusic(false);
        Engine.Run(1.5f);
        Assert.True(MusicSource().isPlaying);
        Assert.Equal(0.3f, sound.GetMusicVolume(), 3);
    }

    [Fact]
    public void Sound_EffectsKeepVolumePitchLoopAndEnd()
    {
        GameSoundManager sound = GameSoundManager.Instance;
        sound.MuteSound(true);
        // With effects muted PlaySFX plays nothing and returns null instead of an object.
        Assert.Null(sound.PlaySFX(Sound.hit));
        sound.MuteSound(false);
        Assert.Null(sound.PlaySFX((Sound)99)); // no clip has this name

        // After the sound come the loop flag, the pitch and an extra volume term that enters the
        // sum checked below.
        GameObject loop = sound.PlaySFX(Sound.hit, true, 1.5f, 0.2f);
        GameObject once = sound.PlaySFX(Sound.dead);
        AudioSource source = loop.GetComponent<AudioSource>();
        Assert.Equal(0.6f, source.volume, 3); // 50 * (0.01 + 0.2 * 0.01)
        Assert.Equal(1.5f, source.pitch);
        Assert.True(source.loop);
        Engine.Run(1f);
        // The one-shot effect is gone within a second, while the looping one stays until
        // DestroySound removes it.
        Assert.True(once == null);
        Assert.True(loop != null);

        sound.DestroySound(Sound.hit);
        Engine.Step();
        Assert.True(loop == null);
    }

    [Fact]
    public void Sound_VolumeAndTempoChangesActOnTaggedSources()
    {
        GameSoundManager sound = GameSoundManager.Instance;
        sound.PlayMusic(Music.bgm_play);
        AudioSource effect = sound.PlaySFX(Sound.hit, true).GetComponent<AudioSource>();
        // Two seconds let the music fade-in finish, as in Job22, before the options change.
        Engine.Run(2f);
        GameOption.musicVolume = 20;
        GameOption.soundVolume = 40;

        // The Change calls read the options again, so 20 and 40 become 0.2 and 0.4 on the music
        // and effect sources.
        sound.ChangeMusicVolume();
        sound.ChangeEffectVolume();
        // Tempo is added to the normal pitch of 1: 0.5 gives 1.5 and 0.25 gives 1.25.
        sound.SetMusicTempo(0.5f);
        sound.SetEffectTempo(0.25f);

        Assert.Equal(0.2f, MusicSource().volume, 3);
        Assert.Equal(1.5f, MusicSource().pitch);
        Assert.Equal(0.4f, effect.volume, 3);
        Assert.Equal(1.25f, effect.pitch);
    }

    [Fact]
    public void Job25_WaveBannerShowsTextThenRemovesItself()
    {
        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        // The banner prefab is added under a UIRoot, and after SetMessage its component later
        // destroys its own object.
        UIStage stage = NGUITools.AddChild(root, Resources.Load<GameObject>("UI/UIStage")).GetComponent<UIStage>();
        stage.SetMessage("Wave 3");

        // At 2.4 s the text is still shown; by 2.6 s the banner is gone.
        Engine.Run(2.4f);
        Assert.Equal("Wave 3", stage.GetComponentInChildren<UILabel>().text);
        Engine.Run(0.2f);

        Assert.True(stage == null);
    }

    [Fact]
    public void Popup_YesRunsCallbackAndCloseShrinksThenRemoves()
    {
        GameObject popup = NGUITools.AddChild(new GameObject("UI Root"), Resources.Load<GameObject>("UI/UIPopup"));
        int called = 0;
        Transform container = popup.transform.GetChild(0);
        // Children of the container: Msg, BtnOK, BtnYES, BtnNO.
        popup.GetComponent<UIPopup>().SetData(true, "Note", null);
        // With the first argument true only BtnOK is active; with false BtnYES and BtnNO are
        // active instead.
        Assert.Equal(new[] { true, false, false }, new[] { container.GetChild(1).gameObject.activeSelf, container.GetChild(2).gameObject.activeSelf, container.GetChild(3).gameObject.activeSelf });
        popup.GetComponent<UIPopup>().SetData(false, "Sure?", () => called++);
        Engine.Step();
        Assert.Equal("Sure?", popup.GetComponentInChildren<UILabel>().text);
        Assert.Equal(new[] { false, true, true }, new[] { container.GetChild(1).gameObject.activeSelf, container.GetChild(2).gameObject.activeSelf, container.GetChild(3).gameObject.activeSelf });

        // Yes runs the callback once and leaves the popup open; closing is a separate step.
        popup.SendMessage("OnClickYes");
        Engine.Step();
        Assert.Equal(1, called);
        Assert.True(popup != null);

        popup.SendMessage("OnClickClose");
        // Close shrinks the container: at 0.15 s its scale is partway down, and by 0.35 s the
        // popup object is destroyed.
        Engine.Run(0.15f);
        Assert.InRange(container.localScale.x, 0.1f, 0.9f);
        Engine.Run(0.2f);
        Assert.True(popup == null);
    }

    [Fact]
    public void Ready_RaisesPlayAfterTwoSeconds()
    {
        int plays = 0;
        MyEventManager.Instance.StartListening(EventType.PLAY, d => plays++);
        new GameObject("UIReady").AddComponent<UIReady>();

        // UIReady raises PLAY once two seconds have passed: none at 1.9 s, one at 2.1 s.
        Engine.Run(1.9f);
        Assert.Equal(0, plays);
        Engine.Run(0.2f);

        Assert.Equal(1, plays);
    }

    [Fact]
    public void Coin_ShowsCoinsAndFollowsUpdates()
    {
        DataObject.Instance.coin = 120;
        UILabel label = new GameObject("Coin").AddComponent<UILabel>();
        UICoin coin = label.gameObject.AddComponent<UICoin>();
        // No prefab carries UICoin, so its serialized label is bound here.
        typeof(UICoin).GetField("m_TxtCoin", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(coin, label);
        // The first frame writes the stored 120 coins into the bound label.
        Engine.Step();
        Assert.Equal("120", label.text);

        DataObject.Instance.AddCoin(30);
        // No frame runs after the event, so the label is updated inside TriggerEvent: 120 + 30 =
        // 150.
        MyEventManager.Instance.TriggerEvent(EventType.DISP_UPDATE_COIN, new MyEventData());

        Assert.Equal("150", label.text);
    }

    [Fact]
    public void Job26_DragDropSurfaceCallsBackWithBothIndexes()
    {
        DragDropSurface surface = new GameObject("Slot").AddComponent<DragDropSurface>();
        int[] got = null;
        // Init stores the slot index 2, and SetDropEnd passes it to the callback together with the
        // dropped index 5.
        surface.Init(2, (slot, given) => got = new[] { slot, given });

        surface.SetDropEnd(5);

        Assert.Equal(new[] { 2, 5 }, got);
    }

    [Theory]
    [InlineData(0f, 100f, ESwipe.Up)]
    [InlineData(0f, -100f, ESwipe.Down)]
    [InlineData(-100f, 0f, ESwipe.Left)]
    [InlineData(100f, 0f, ESwipe.Right)]
    [InlineData(-100f, 100f, ESwipe.UpLeft)]
    [InlineData(100f, 100f, ESwipe.UpRight)]
    [InlineData(-100f, -100f, ESwipe.DownLeft)]
    [InlineData(100f, -100f, ESwipe.DownRight)]
    [InlineData(3f, 3f, ESwipe.None)]
    public void Swipe_GivesDirection(float dx, float dy, ESwipe expected)
    {
        new GameObject("Swipe").AddComponent<SwipeDirection>();
        // The direction is static, so it is set outside the enum first and a result left from an
        // earlier case cannot pass.
        SwipeDirection.m_eDirection = (ESwipe)(-1);
        // A touch begins at (100, 100) in one frame and ends at the offset point in the next; a
        // 100-unit move on one or both axes gives a side or a diagonal, while a 3-unit move counts
        // as no swipe.
        Input.SetTouches(new Touch { position = new Vector2(100f, 100f), phase = TouchPhase.Began });
        Engine.Step();
        Input.SetTouches(new Touch { position = new Vector2(100f + dx, 100f + dy), phase = TouchPhase.Ended });
        Engine.Step();

        Assert.Equal(expected, SwipeDirection.m_eDirection);
    }

    [Fact]
    public void TouchControl_ReportsATouchAtMostEveryThirdOfASecond()
    {
        int touches = 0;
        new GameObject("Touch").AddComponent<GameTouchControl>().setCallback(e => touches++);
        // The touch stays in the Began phase for the whole test.
        Input.SetTouches(new Touch { phase = TouchPhase.Began });

        // Reports come about every third of a second: none by 0.25 s, one by 0.35 s, still one at
        // 0.6 s and two by 0.7 s.
        Engine.Run(0.25f);
        Assert.Equal(0, touches);
        Engine.Run(0.1f);
        Assert.Equal(1, touches);
        Engine.Run(0.25f);
        Assert.Equal(1, touches);
        Engine.Run(0.1f);
        Assert.Equal(2, touches);
    }

    [Fact]
    public void Joystick_PressDragAndReleaseSendEvents()
    {
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 360 makes the view 720 units tall, matching the UIRoot's manual
        // height of 720, so one screen pixel is one UI unit.
        camera.orthographicSize = 360f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        UICamera.mainCamera = UICamera.currentCamera = camera;
        UICamera.lastHit = new RaycastHit { point = Vector3.zero };
        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIRoot>().manualHeight = 720;
        GameObject stick = new GameObject("Joystick");
        stick.transform.SetParent(root.transform);
        UIJoystick joystick = stick.AddComponent<UIJoystick>();
        stick.GetComponent<UIWidget>().height = 200; // a radius of 100 px on the 720 px screen
        GameObject thumb = new GameObject("Thumb");
        thumb.transform.SetParent(stick.transform);
        joystick.sprThumb = thumb.AddComponent<UISprite>();
        // Each PLAYER_MOVE and PLAYER_ROTATION event is recorded in order with its vector, for the
        // single check at the end.
        List<(EventType, float, float)> sent = new List<(EventType, float, float)>();
        MyEventManager.Instance.StartListening(EventType.PLAYER_MOVE, d => sent.Add((EventType.PLAYER_MOVE, d.param_v2.x, d.param_v2.y)));
        MyEventManager.Instance.StartListening(EventType.PLAYER_ROTATION, d => sent.Add((EventType.PLAYER_ROTATION, d.param_v2.x, d.param_v2.y)));
        UICamera.currentTouchID = 1;
        UICamera.currentTouch = UICamera.GetTouch(1, true);
        UICamera.currentTouch.pos = new Vector2(690f, 360f); // 50 px right of the centre

        // The press sends a move of (50, 0); dragging to 300 px right of centre is clamped to the
        // 100 px radius, giving a move of (100, 0) and a normalised position of (1, 0).
        Press(joystick, true);
        UICamera.currentTouch.pos = new Vector2(940f, 360f);
        Engine.Step();
        Assert.Equal(new Vector2(1f, 0f), joystick.position);
        // Release sends a zero move and puts the position and the thumb back at the centre.
        Press(joystick, false);
        Assert.Equal(Vector2.zero, joystick.position);
        Assert.Equal(Vector3.zero, thumb.transform.position);
        // With isMove false the next press is sent as PLAYER_ROTATION instead, still clamped to
        // (100, 0) because the touch stays at 940.
        joystick.isMove = false;
        Press(joystick, true);

        Assert.Equal(new[]
        {
            (EventType.PLAYER_MOVE, 50f, 0f), (EventType.PLAYER_MOVE, 100f, 0f), (EventType.PLAYER_MOVE, 0f, 0f),
            (EventType.PLAYER_ROTATION, 100f, 0f)
        }, sent);
    }

    [Fact]
    public void Job27_AutoSelfDestroyRemovesObjectAfterItsTime()
    {
        GameObject effect = new GameObject("Effect");
        effect.AddComponent<AutoSelfDestroy>().time = 1f;

        // The object set to live 1 s is still there at 0.9 s and gone by 1.1 s.
        Engine.Run(0.9f);
        Assert.True(effect != null);
        Engine.Run(0.2f);

        Assert.True(effect == null);
    }

    [Fact]
    public void BackGround_MakesTenStarsAndMovesThem()
    {
        new GameObject("BackGround").AddComponent<BackGround>();
        // Stars are found by their clone name among all transforms, so the count covers every star
        // in the scene.
        Func<Transform[]> stars = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Star(Clone)");
        Engine.Step();
        Transform[] first = stars();
        Vector3[] start = Array.ConvertAll(first, t => t.position);
        // The first frame creates the ten stars.
        Assert.Equal(10, first.Length);

        Engine.Run(1f);

        // After a second the count is still ten.
        Assert.Equal(10, stars().Length);
        for (int i = 0; i < first.Length; i++)
        {
            // A star destroyed during the second compares equal to null and is skipped; each
            // remaining one must have moved down in y and forward in z.
            if (first[i] != null)
                Assert.True(first[i].position.y < start[i].y && first[i].position.z > start[i].z);
        }
    }

    [Fact]
    public void UVScroll_AddsSpeedTimesDeltaUnlessStill()
    {
        GameObject go = new GameObject("Sky");
        Material material = go.AddComponent<Renderer>().material;
        material.mainTextureOffset = new Vector2(0.3f, 0.3f);
        UVScrollHelper scroll = go.AddComponent<UVScrollHelper>();
        // With no speed set, a frame leaves the offset at 0.3.
        Engine.Step();
        Assert.Equal(new Vector2(0.3f, 0.3f), material.mainTextureOffset);

        scroll.SetScrollSpeed(0.6f, 1.2f);
        Engine.Step();

        // One frame adds speed times the frame time: 0.3 + 0.6 / 60 = 0.31 and 0.3 + 1.2 / 60 =
        // 0.32, which fits a frame of 1/60 s.
        Assert.Equal(0.31f, material.mainTextureOffset.x, 4);
        Assert.Equal(0.32f, material.mainTextureOffset.y, 4);
    }

    [Fact]
    public void Afterimage_TurnsStartRotationWithObject()
    {
        GameObject go = new GameObject("Trail");
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        go.AddComponent<Afterimage>().ps = particles;
        go.transform.eulerAngles = new Vector3(0f, 0f, 90f);

        Engine.Step();

        // A 90° turn about z becomes a start rotation of -π/2, converted to radians and with its
        // sign reversed.
        Assert.Equal(-Mathf.PI / 2f, particles.main.startRotation.constant, 3);
    }

    [Fact]
    public void ItemEffect_ReachesItsPointThenGoesAfterASecond()
    {
        GameObject go = new GameObject("ItemEffect");
        go.AddComponent<ItemEffect>();
        // After 0.1 s the effect sits at y = 1 with x from -4 to 4, and it is removed between 1.0
        // s and 1.1 s.
        Engine.Run(0.1f);
        Assert.Equal(1f, go.transform.position.y);
        Assert.InRange(go.transform.position.x, -4f, 4f);

        Engine.Run(0.9f);
        Assert.True(go != null);
        Engine.Run(0.1f);

        Assert.True(go == null);
    }

    [Fact]
    public void AudioSelfDestory_RemovesObjectWhenSourceStops()
    {
        GameObject go = new GameObject("Sound");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("Sounds/hit");
        source.loop = true;
        source.Play();
        go.AddComponent<AudioSelfDestory>();
        // While the source loops it keeps playing, so the object stays.
        Engine.Run(0.5f);
        Assert.True(go != null);

        source.loop = false; // the placeholder clip is 0 s long, so it stops at once
        Engine.Step();

        Assert.True(go == null);
    }

    [Fact]
    public void Job29_GetGameResourceLoadsPrefabsByEnumName()
    {
        GameResourceManager resources = GameResourceManager.Instance;

        // UIReady gives a prefab carrying a UIReady component, while the UIPopup entry gives null,
        // so not every value resolves to a prefab.
        Assert.NotNull(resources.GetGameResource(GameResourceManager.GameResource.UIReady).GetComponent<UIReady>());
        Assert.True(resources.GetGameResource(GameResourceManager.GameResource.UIPopup) == null);
    }

    [Fact]
    public void Job30_MaterialFactoryMakesOneNamedMaterialPerShader()
    {
        MaterialFactory factory = new MaterialFactory();

        // The name is built from the shader, "Hidden/Post FX/Bloom" giving "PostFX - Bloom"; the
        // material is marked DontSave and cached, so a second Get returns the same instance.
        Material bloom = factory.Get("Hidden/Post FX/Bloom");

        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void MaterialFactory_ThrowsOnEmptyNameAndStartsOverAfterDispose()
    {
        MaterialFactory factory = new MaterialFactory();
        // An empty shader name throws ArgumentException.
        Assert.Throws<ArgumentException>(() => factory.Get(""));
        Material first = factory.Get("Hidden/Blit");

        // Dispose destroys the cached materials and empties the cache, so the next Get for the
        // same shader makes a new one.
        factory.Dispose();

        Assert.True(first == null);
        Material second = factory.Get("Hidden/Blit");
        Assert.True(second != null);
        Assert.NotSame(first, second);
    }

    [Fact]
    public void Job31_UpArrowSpinsWheelForward()
    {
        Material motion = Wheel();
        Input.PressKey(KeyCode.UpArrow);

        Engine.Run(1f);

        Assert.InRange(Motion(motion), 0.05f, 0.15f); // about 10 rad/s after a second, over 100
    }

    [Fact]
    public void Wheel_MotionAmountClampedBothWays()
    {
        Material motion = Wheel();
        Input.PressKey(KeyCode.UpArrow);
        Engine.Run(5f);
        // At the Job31 rate five seconds would give about 0.5, so the value is held at the upper
        // limit of 0.25.
        Assert.Equal(0.25f, Motion(motion));

        Input.ReleaseKey(KeyCode.UpArrow);
        Input.PressKey(KeyCode.DownArrow);
        // Eight seconds of reverse carry the spin past the lower limit, where it is held at -0.25.
        Engine.Run(8f);

        Assert.Equal(-0.25f, Motion(motion));
    }

    [Fact]
    public void Job32_PathScriptGathersChildrenAndDrawsPath()
    {
        GameObject path = new GameObject("Path");
        EditorPathScript script = path.AddComponent<EditorPathScript>();
        Vector3[] points = { new Vector3(0f, 1f, 0f), new Vector3(2f, 1f, 0f), new Vector3(2f, 3f, 0f) };
        foreach (Vector3 point in points)
        {
            GameObject waypoint = new GameObject("Point");
            waypoint.transform.SetParent(path.transform);
            waypoint.transform.position = point;
        }

        // OnDrawGizmos is called by name, as the editor would call it. It gathers the children in
        // order into path_objs, draws a line between each consecutive pair, and draws a 0.3 sphere
        // at every point after the first.
        path.SendMessage("OnDrawGizmos");

        Assert.Equal(points, script.path_objs.ConvertAll(t => t.position));
        Assert.Equal(new[] { (points[0], points[1]), (points[1], points[2]) }, Gizmos.lines);
        Assert.Equal(new[] { (points[1], 0.3f), (points[2], 0.3f) }, Gizmos.spheres);
    }

    [Fact]
    public void IndexScript_DrawsSphereAtItsPoint()
    {
        GameObject point = new GameObject("Index");
        point.transform.position = new Vector3(1f, 2f, 0f);
        point.AddComponent<EditorIndexScript>();

        // One 0.3 sphere is drawn at the object's own position.
        point.SendMessage("OnDrawGizmos");

        Assert.Equal(new[] { (new Vector3(1f, 2f, 0f), 0.3f) }, Gizmos.spheres);
    }
}
