/*
 * Drives the game's scripts frame by frame through Engine.RunFrame and checks where they leave
 * positions, directions, debug-line colours and scene names. Each test builds its objects with Add
 * or bare GameObjects, sets their fields as a scene would, then either runs frames or calls
 * methods such as Move, LookAt and LockArm directly. Chain builds a three-node IK chain, while Arm
 * and Point place look-at arms and plain transforms. Results are compared with Near, which allows
 * a thousandth of absolute slack for float rounding.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FrameTests : Scene
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        // The same absolute slack holds for unit directions and for positions in the hundreds.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// A chain hanging down from (0, 0), 100 between nodes; a limited middle node keeps 150..210.
    /// </summary>
    static LIK[] Chain(bool limited = false)
    {
        // Positions (0, 0), (0, -100) and (0, -200); the top has no Parent and the end no Child.
        LIK[] nodes = { Add<LIK>("Top"), Add<LIK>("Middle"), Add<LIK>("End") };
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.position = new Vector3(0, -100 * i, 0);
            nodes[i].Parent = i > 0 ? nodes[i - 1] : null;
            nodes[i].Child = i < 2 ? nodes[i + 1] : null;
        }
        nodes[1].ShouldAngleBeLimited = limited;
        nodes[1].StartAngle = 150;
        nodes[1].AngleLimit = 60;
        return nodes;
    }

    /// <summary>
    /// The middle node's angle from its child to its parent, in degrees within [0, 360).
    /// </summary>
    static float MiddleAngle(LIK[] nodes)
    {
        Vector3 toParent = nodes[0].transform.position - nodes[1].transform.position;
        Vector3 toChild = nodes[2].transform.position - nodes[1].transform.position;
        // Atan2 lies in (-180, 180], so the difference lies in (-360, 360) and adding 360 before %
        // keeps it in [0, 360); a straight chain gives 90 - (-90) = 180.
        return ((Mathf.Atan2(toParent.y, toParent.x) - Mathf.Atan2(toChild.y, toChild.x)) * Mathf.Rad2Deg + 360) % 360;
    }

    [Fact]
    public void MovingTheEndDragsTheChainAtItsLengths()
    {
        LIK[] nodes = Chain();
        // Only the end's link is shortened to 50; the middle keeps its 100 to the top, and both
        // lengths are checked after the drag.
        nodes[2].LenghtToParent = 50;
        nodes[2].Move(new Vector2(150, -50));

        Near(new Vector3(150, -50, 0), nodes[2].transform.position);
        Assert.Equal(50, (nodes[2].transform.position - nodes[1].transform.position).magnitude, 3);
        Assert.Equal(100, (nodes[1].transform.position - nodes[0].transform.position).magnitude, 3);
        // The middle's up points from the end back toward it.
        Near((nodes[1].transform.position - nodes[2].transform.position).normalized, nodes[1].transform.up);
    }

    [Fact]
    public void LimitedMiddleNodeEndsInsideItsLimit()
    {
        LIK[] nodes = Chain(limited: true);

        // The bounds carry 0.1 of slack either side of 150..210.
        nodes[2].Move(new Vector2(100, -100));
        Assert.InRange(MiddleAngle(nodes), 149.9f, 210.1f);

        nodes[0].Move(new Vector2(100, -200));
        Assert.InRange(MiddleAngle(nodes), 149.9f, 210.1f);
        Assert.Equal(100, (nodes[2].transform.position - nodes[1].transform.position).magnitude, 3);

        // Just below a start bound of 0 the angle reads about 355: it goes to the near bound, 0.
        nodes = Chain(limited: true);
        nodes[1].StartAngle = 0;
        nodes[1].AngleLimit = 130;
        nodes[2].transform.position = new Vector3(-9, 0, 0);
        nodes[0].Move(new Vector2(0, 0));
        Assert.True(MiddleAngle(nodes) < 0.1f || MiddleAngle(nodes) > 359.9f, "angle " + MiddleAngle(nodes));
    }

    [Fact]
    public void LockedNodeSnapsBelowItsParent()
    {
        LIK[] nodes = Chain();
        nodes[1].LockToParent = true;
        // up is normalized to about (0.707, 0.707), so the locked middle is expected near (50 -
        // 70.7, -70.7).
        nodes[0].transform.up = new Vector3(1, 1, 0);

        nodes[0].Move(new Vector2(50, 0));

        Near(new Vector3(50, 0, 0) - nodes[0].transform.up * 100, nodes[1].transform.position);
        Near(nodes[0].transform.up, nodes[1].transform.up);
    }

    [Fact]
    public void DebugLinesShowWhetherTheChildIsInsideTheLimit()
    {
        LIK[] nodes = Chain(limited: true);
        // The debug lines are drawn at z -350, so their expected ends are the node positions
        // shifted by this.
        Vector3 offset = new Vector3(0, 0, -350);

        nodes[2].transform.position = new Vector3(100, -100, 0);
        Engine.RunFrame();
        // With the end at (100, -100), MiddleAngle gives 90 - 0 = 90, outside 150..210, and the
        // last line is red; at (0, -200) it gives 180 and turns green.
        Assert.Equal(new[] { Color.cyan, Color.magenta, Color.magenta, Color.black, Color.red }, GL.Lines.Select(line => line.color));
        Near(nodes[1].transform.position + offset, GL.Lines[0].to);
        Near(nodes[2].transform.position + offset, GL.Lines[3].to);

        // GL.Lines is static and grows every frame, so it is cleared before the second frame.
        GL.Lines.Clear();
        nodes[2].transform.position = new Vector3(0, -200, 0);
        Engine.RunFrame();
        Assert.Equal(Color.green, GL.Lines[4].color);
        Near(new Vector3(0, -200, -350), GL.Lines[4].to);
    }

    /// <summary>
    /// An arm at (0, 0) whose Parent is above it, as the magnet arm hangs.
    /// </summary>
    static LookAtTarget Arm(string name, Vector3 position, Transform parent)
    {
        LookAtTarget arm = Add<LookAtTarget>(name);
        arm.transform.position = position;
        arm.Parent = parent;
        return arm;
    }

    static Transform Point(string name, float x, float y)
    {
        Transform point = new GameObject(name).transform;
        point.position = new Vector3(x, y, 0);
        return point;
    }

    [Fact]
    public void ArmTurnsTowardANewTargetOverTimeWithinItsLimits()
    {
        LookAtTarget arm = Arm("Arm", new Vector3(), Point("Parent", 0, 1));
        Engine.RunFrame();
        Vector3 rest = arm.transform.up;
        Near(new Vector3(-1, 1, 0).normalized, rest);

        arm.Target = Point("Target", 1, -2);
        RunFrames(40);
        Assert.InRange(arm.transform.up.x, rest.x + 0.05f, -0.5f);
        RunFrames(25);
        // (-1, 2) is the direction from the target at (1, -2) back to the arm at the origin, so
        // the arm settles with its down side toward the target; 40 frames were not enough to get
        // there.
        Near(new Vector3(-1, 2, 0).normalized, arm.transform.up);

        arm.Target = Point("Beside", -5, 0);
        RunFrames(65);
        // Straight away from this target would be (1, 0); the arm is expected to stop at (1, 1)
        // normalized instead.
        Near(new Vector3(1, 1, 0).normalized, arm.transform.up);
    }

    [Fact]
    public void MagnetAimsAtAnAtmosphereThatCanBeLookedAt()
    {
        LookAtTarget arm = Arm("Arm", new Vector3(), Point("Ship", 0, 1));
        LookAtTarget magnet = Arm("Magnet", new Vector3(0, -1, 0), arm.transform);
        MagnetLookAt magnetLookAt = Add<MagnetLookAt>("MagnetLookAt");
        magnetLookAt.Arm = arm;
        magnetLookAt.Magnet = magnet;
        // After LockArm the arm's up becomes (2, 10) normalized, the direction from this point
        // back to the arm.
        magnetLookAt.ArmLockLookAt = Point("Lock", -2, -10);
        Atmosphere open = Add<Atmosphere>("Open"), closed = Add<Atmosphere>("Closed");
        open.CanBeLookedAt = true;
        open.transform.position = new Vector3(0, -10, 0);
        closed.transform.position = new Vector3(5, -10, 0);
        Engine.RunFrame();

        magnetLookAt.LookAt(open);
        RunFrames(65);
        // The open atmosphere is straight below at (0, -10), so both arm and magnet end with up
        // (0, 1).
        Near(Vector3.up, arm.transform.up);
        Near(Vector3.up, magnet.transform.up);

        magnetLookAt.LockArm();
        RunFrames(65);
        Near(new Vector3(2, 10, 0).normalized, arm.transform.up);

        // The closed atmosphere can't be looked at, so both targets end null and the arm keeps its
        // locked direction.
        magnetLookAt.LookAt(closed);
        RunFrames(65);
        Assert.Null(arm.Target);
        Assert.Null(magnet.Target);
        Near(new Vector3(2, 10, 0).normalized, arm.transform.up);
    }

    [Fact]
    public void FeedbackFollowsItsTargetAtTheStartOffset()
    {
        MagnetFeedbackPositioner feedback = Add<MagnetFeedbackPositioner>("Feedback");
        feedback.Target = Point("Magnet", 1, 1);
        feedback.transform.position = new Vector3(3, 2, 0);
        // This first frame takes the offset (3, 2) - (1, 1) = (2, 1), so the target at (5, 5) puts
        // the feedback at (7, 6).
        Engine.RunFrame();

        feedback.Target.position = new Vector3(5, 5, 0);
        Engine.RunFrame();
        Near(new Vector3(7, 6, 0), feedback.transform.position);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoaderSwitchesScenesAndDestroysTheGalaxy(bool withBackground)
    {
        SceneManager.LoadScene("Level1");
        // Without the background the Loader must still finish, so both cases run.
        GameObject background = withBackground ? new GameObject("GUICameraParticleStars") : null;
        Loader.oldLevel = "Level1";
        Loader.LevelToLoad = "Level2";
        Loader.DestroyGalaxy = true;
        Add<Loader>("Loader");

        Engine.RunFrame();
        // The scene has not changed after one frame; the switch needs the later frames.
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        RunFrames(20);

        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.False(Loader.DestroyGalaxy);
        Assert.Null(GameObject.Find("GUICameraParticleStars"));
        // In the case without the background, background is null and also reads false.
        Assert.False(background);
    }

    [Fact]
    public void LevelSettingsIsReachedAsInstance()
    {
        LevelSettings settings = Add<LevelSettings>("LevelSettings");
        settings.CurrentLevel = NewLevel("Mars");
        Engine.RunFrame();

        Assert.Same(settings, LevelSettings.Instance);
        Assert.Equal("Mars", LevelSettings.Instance.CurrentLevel.SceneName);
    }
}
