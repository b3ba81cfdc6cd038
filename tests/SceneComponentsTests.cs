/*
 * Runs single components and the two singleton bases inside the test process, advancing the shared
 * player with RunFrame, RunFrames and RunSeconds. Objects a test creates go through Make, which
 * records them. Dispose destroys them and runs one frame so the destruction happens. Tests that
 * reach process-wide state either build the main scene through MainSceneFixture or restore what
 * they change in finally blocks. That covers the game state, the fail panel, audio, and the
 * camera's pose and field of view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RENTAREL;
using UnityEngine;
using Xunit;
using static GameRun;

// F12 scene components and bases, and F6 camera moves: each builds its own few objects and runs frames.
[Collection("Game")]
public class SceneComponentsTests : IDisposable
{
    readonly List<GameObject> made = new List<GameObject>();

    /// <summary>
    /// The active flag is set before components are added, so an inactive object's components get
    /// no OnEnable until it is activated; the recycle and follow tests set fields in that gap.
    /// </summary>
    GameObject Make(string name, bool active = true, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        foreach (var c in components) go.AddComponent(c);
        made.Add(go);
        return go;
    }

    public void Dispose()
    {
        // Unity's null test skips objects already destroyed.
        foreach (var go in made) if (go) UnityEngine.Object.Destroy(go);
        Player.RunFrame();
    }

    [Fact]
    public void LianJiCtrl_HidesItself08SecondsAfterEachShowing()
    {
        var go = Make("lianji", true, typeof(LianJiCtrl));
        // 0.75 s is still inside the 0.8 s wait; 0.85 s is past it.
        Player.RunSeconds(0.75f);
        Assert.True(go.activeSelf);
        Player.RunSeconds(0.1f);
        Assert.False(go.activeSelf);

        // Shown again, hidden early and shown once more: the first wait is dropped, the new one is a full 0.8 s.
        go.SetActive(true);
        // Hidden at 0.5 s and shown at once: 0.5 s later, a full second after the earlier showing,
        // it is still shown, and it is gone by 0.85 s after the new showing.
        Player.RunSeconds(0.5f);
        go.SetActive(false);
        go.SetActive(true);
        Player.RunSeconds(0.5f);
        Assert.True(go.activeSelf);
        Player.RunSeconds(0.35f);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void RecycleCtrl_DespawnsAfterDelayTimeCountedFromEachSpawn()
    {
        // Made inactive so DelayTime is set before the first activation starts the count.
        var go = Make("recycled", false, typeof(RecycleCtrl));
        go.GetComponent<RecycleCtrl>().DelayTime = 0.5f;
        go.SetActive(true);
        Player.RunSeconds(0.45f);
        Assert.True(go.activeSelf);
        Player.RunSeconds(0.1f);
        Assert.False(go.activeSelf);

        // Second spawn: the same 0.45/0.55 s boundary, so the delay is counted again from this
        // activation.
        go.SetActive(true);
        Player.RunSeconds(0.45f);
        Assert.True(go.activeSelf);
        Player.RunSeconds(0.1f);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void Follow_TurnsAndMovesTowardItsPlayerOnTheGround()
    {
        var player = Make("player");
        // The follower starts at the origin facing +z, 10 units along x from the player's ground
        // point.
        player.transform.position = new Vector3(10, 5, 0);
        var follow = Make("follower", false, typeof(Follow)).GetComponent<Follow>();
        follow.m_Player = player.transform;
        follow.gameObject.SetActive(true);

        Player.RunFrames(2);
        Vector3 f = follow.transform.forward;
        // Two frames in, forward lies between +z and +x.
        Assert.True(f.x > 0.2f && f.z > 0.2f, "turns part way at first: " + f);
        Player.RunSeconds(1);
        Vector3 p = follow.transform.position;
        Assert.True(follow.transform.forward.x > 0.99f, "faces the player: " + follow.transform.forward);
        // The player is at height 5 but the follower stays at y 0.
        Assert.Equal(0, p.y, 3);
        // More than 1 along x and under 9 from (10, 0, 0): it has closed part of the 10-unit gap.
        Assert.True(p.x > 1 && Vector3.Distance(p, new Vector3(10, 0, 0)) < 9, "moves toward the player: " + p);
    }

    [Fact]
    public void GameOverCubeCtrl_AnEnemyInsideLosesTheGameAndASoldierDoesNot()
    {
        MainSceneFixture.Ensure();   // losing goes through MainManager to the fail panel
        GameState state = MainManager.Instance.State;
        // All bodies get a box collider and rigidbody at one point, so each new one overlaps the
        // game-over cube made first.
        GameObject Body(string name, string tag)
        {
            var go = Make(name, true, typeof(BoxCollider), typeof(Rigidbody));
            go.tag = tag;
            go.transform.position = new Vector3(500, 0, 500);
            return go;
        }
        // Only the game-over cube's collider is a trigger; the soldier and enemy register inside
        // it once physics frames run.
        Body("gameOver", "Untagged").AddComponent<GameOverCubeCtrl>().GetComponent<BoxCollider>().isTrigger = true;
        try
        {
            Body("soldier", "soldier");
            Player.RunFrames(3);
            Assert.Null(UIManager.Instance.GetPanel<Panel_GameFail>());
            Body("enemy", "enemy");
            Player.RunFrames(3);
            Assert.NotNull(UIManager.Instance.GetPanel<Panel_GameFail>());
            Assert.Equal(GameState.Stop, MainManager.Instance.State);
        }
        finally
        {
            // Puts back the panel, game state and audio that losing changed, for the other tests
            // on the shared scene.
            UIManager.Instance.HidePanel<Panel_GameFail>();
            MainManager.Instance.State = state;
            ToolsManager.Instance.StopAudtioAtAll();
        }
    }

    /// <summary>
    /// Counts Init and UnInit calls so the test can see each runs as expected.
    /// </summary>
    public class Solo : MonoSingleton<Solo>
    {
        public static int inits, unInits;
        protected override void Init() { inits++; }
        protected override void UnInit() { unInits++; }
    }

    [Fact]
    public void MonoSingleton_IsMadeOnItsOwnObjectAndInitialisedOnceAndALaterCopyRemovesOnlyItself()
    {
        Solo solo = Solo.Instance;
        made.Add(solo.gameObject);
        // The created object is named after the type in brackets, here
        // "[SceneComponentsTests+Solo]" for the nested class.
        Assert.Equal("[" + typeof(Solo) + "]", solo.name);
        Assert.Same(solo, Solo.Instance);

        // A second Solo on another object loses its component within a frame. The first instance
        // keeps serving, with Init run once and UnInit never.
        var copy = Make("copy", true, typeof(Solo));
        Player.RunFrame();
        Assert.True(copy.GetComponent<Solo>() == null);
        Assert.True(solo != null);
        Assert.Same(solo, Solo.Instance);
        Assert.Equal(1, Solo.inits);
        Assert.Equal(0, Solo.unInits);
    }

    public class Plain : Singleton<Plain>
    {
        public static int inits;
        protected override void Init() { inits++; }
        protected override void UnInit() { }
    }

    [Fact]
    public void Singleton_IsMadeAndInitialisedOnceEvenFromManyThreads()
    {
        Plain[] got = new Plain[8];
        // Eight parallel first reads of Instance must all get one object, with Init run once.
        Parallel.For(0, got.Length, i => got[i] = Plain.Instance);
        Assert.All(got, p => Assert.Same(got[0], p));
        // The same object still comes back from Instance after Dispose, and Init has not run
        // again.
        Plain.Instance.Dispose();
        Assert.Same(got[0], Plain.Instance);
        Assert.Equal(1, Plain.inits);
    }

    [Fact]
    public void CameraHandle_NearMoveSnapsFarMoveAnimatesFieldOfViewArrivesAndAMandatoryMoveTurnOrResetStopsTheAnimation()
    {
        // Uses the scene's main camera if there is one, otherwise makes one tagged MainCamera.
        Camera cam = Camera.main;
        if (cam == null)
        {
            var go = Make("Main Camera", true, typeof(Camera));
            go.tag = "MainCamera";
            cam = go.GetComponent<Camera>();
        }
        Transform t = cam.transform;
        Vector3 pos0 = t.position; Quaternion rot0 = t.rotation; float fov0 = cam.fieldOfView;
        try
        {
            var handle = new CameraHandle();
            t.position = new Vector3(0, 10, 0);
            t.rotation = Quaternion.Euler(30, 0, 0);
            // 0.2 units away counts as near and is taken at once.
            handle.SetCameraPos(new Vector3(0.2f, 10, 0));
            Near(new Vector3(0.2f, 10, 0), t.position);   // near: at once

            // 6 units away counts as far and is animated.
            handle.SetCameraPos(new Vector3(0.2f, 10, 6));          // far: over 0.2 s, turning to (0,0,0)
            Player.RunSeconds(0.1f);
            // Part way through: z is strictly between the start and the target.
            Assert.InRange(t.position.z, 1, 5);
            handle.SetCameraPos(new Vector3(0.2f, 10, -20));        // dropped while moving
            Player.RunSeconds(0.15f);
            // After 0.25 s the camera has arrived at z 6, not at the z -20 of the move requested
            // mid-way.
            Near(new Vector3(0.2f, 10, 6), t.position);
            Near(Vector3.forward, t.forward);   // turned back level
            Near(Vector3.up, t.rotation * Vector3.up);

            handle.SetFieldOfView(35, 0.5f);
            Player.RunSeconds(0.25f);
            // Halfway through the 0.5 s change the value must be strictly between its ends; 0.55 s
            // in, it equals 35 exactly.
            Assert.InRange(cam.fieldOfView, 36, 59);
            Player.RunSeconds(0.3f);
            Assert.Equal(35, cam.fieldOfView);

            handle.SetCameraPos(new Vector3(0, 10, 30));
            Player.RunSeconds(0.05f);
            // Comes 0.05 s into the move to z 30.
            handle.SetMandatoryCamera(new Vector3(5, 5, 5));
            Player.RunSeconds(0.3f);
            // 0.3 s later the camera still sits at (5, 5, 5).
            Near(new Vector3(5, 5, 5), t.position);          // the animation no longer moves it
            handle.SetCameraPos(new Vector3(5, 5, 15));               // and animated moves are taken again
            Player.RunSeconds(0.25f);
            Near(new Vector3(5, 5, 15), t.position);

            // A move that also turns the camera.
            handle.AnimSetToPos(new Vector3(5, 5, 25), 0.2f, new Vector3(0, 90, 0));
            Player.RunSeconds(0.05f);
            handle.SetMandatoryCameraRota(new Vector3(10, 0, 0));   // the turn of the move stops too
            Player.RunSeconds(0.25f);
            Near(Quaternion.Euler(10, 0, 0) * Vector3.forward, t.forward);

            handle.SetCameraPos(new Vector3(5, 5, 35));
            Player.RunSeconds(0.05f);
            // Comes 0.05 s into the move to z 35.
            handle.SetDefault();                                      // stops the move as well
            Player.RunSeconds(0.25f);
            Near(new Vector3(0, 0, -10), t.position);
            // The default place is (0, 0, -10); (0, 0, -4) is 6 away, a far move that finishes
            // within 0.25 s.
            handle.SetCameraPos(new Vector3(0, 0, -4));
            Player.RunSeconds(0.25f);
            Near(new Vector3(0, 0, -4), t.position);
        }
        finally
        {
            t.position = pos0; t.rotation = rot0; cam.fieldOfView = fov0;
        }
    }
}
