/*
 * Drives the game through text commands sent to Program and checks what the stub engine leaves
 * behind: positions, popups, saved prefs and printed console lines. Every test starts from empty
 * prefs and a fixed random seed, then uses Begin to save a starting level and start the program,
 * or Run to also press play and wait. Play is the shared autopilot: each pass it asks
 * Program.Ahead for the next obstacle and its distance in floors, taps in time to jump it, and can
 * leave one obstacle kind unjumped so the ball hits it. Listen swaps the console writer so lines
 * printed by the stubs for sounds, ads and links can be asserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalroDor.Spiral;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so this runs before each one: DeleteAll empties the
    /// prefs and deletes their file, and seed 3 makes every UnityEngine.Random draw repeat across
    /// runs.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Random.InitState(3);
    }

    static void Begin(int level = 0)
    {
        PlayerPrefs.SetInt(Consts.PLAYERPREF_CURRENT_LEVEL, level);
        Program.Start();
    }

    static void Run(int level = 0)
    {
        Begin(level);
        Program.Do("play");
        Program.Do("wait 50");
    }

    static StringWriter Listen()
    {
        // Console.SetOut is process-wide and never restored here, so the writer holds only what is
        // printed after this call; tests call it just before the step they check.
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    static Collider Marker()
    {
        // Null while no active collider carries the level-end tag.
        return Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.gameObject.tag == Consts.TAG_LEVELEND);
    }

    static bool Open(Popup popup)
    {
        return popup.gameObject.activeSelf;
    }

    /// <summary>
    /// Each pass sends exactly one command, tap or wait 1. A tap goes out when a new obstacle other
    /// than the miss kind is under 1.4 floors away, or 2.2 for a wall, which also schedules a
    /// second tap 8 passes later; last stops one obstacle being tapped twice. Example: a wall first
    /// seen at 2.0 floors on pass 30 gets taps on passes 30 and 38.
    /// </summary>
    static void Play(int frames, Func<bool> until, FloorObstacleType miss = FloorObstacleType.None)
    {
        Obstacle last = null;
        int second = -1;
        for (int i = 0; i < frames && !until(); i++)
        {
            (Obstacle next, float floors) = Program.Ahead();
            bool wall = next != null && next.obstacleType == FloorObstacleType.Wall;
            bool tap = i == second;
            if (next != null && next != last && next.obstacleType != miss && floors < (wall ? 2.2f : 1.4f))
            {
                last = next;
                tap = true;
                second = wall ? i + 8 : -1;
            }
            Program.Do(tap ? "tap" : "wait 1");
        }
        // Program.Screen() is the failure message, so a timeout shows the game's text view.
        Assert.True(until(), Program.Screen());
    }

    [Fact]
    public void StartScreenWaitsForPlayThenTheBallRunsDownWithTheCamera()
    {
        Begin();
        StringWriter output = Listen();
        Vector3 start = Program.ball.transform.position;
        Program.Do("tap");
        Program.Do("wait 10");
        // Before play, the tap neither lifts the controller nor prints anything, and the prompt's
        // x scale has moved off 1.
        Assert.Equal(0f, Program.controller.transform.localPosition.y);
        Assert.Equal("", output.ToString());
        Assert.NotEqual(1f, Object.FindObjectsOfType<UnityEngine.UI.Text>().Single(t => t.text == "TAP TO PLAY").transform.localScale.x);
        Assert.Contains(" | sound on", Program.Screen());

        Program.Do("play");
        Assert.False(Open(Program.startPopup));
        float camera = Program.view.transform.position.y;
        Program.Do("wait 60");
        // After play the ball drops between 0.2 and 2 units in 60 waits and the camera follows it
        // down.
        Assert.InRange(start.y - Program.ball.transform.position.y, 0.2f, 2f);
        Assert.True(Program.view.transform.position.y < camera);
        }

    [Fact]
    public void ATapJumpsWithABoomAndATapInTheAirJumpsHigher()
    {
        Run();
        StringWriter output = Listen();
        Program.Do("tap");
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.isEmitting && p.gameObject.name == "boom");
        float single = 0f, twice = 0f;
        for (int i = 0; i < 24; i++)
        {
            Program.Do("wait 1");
            single = Math.Max(single, Program.controller.transform.localPosition.y);
        }
        Program.Do("tap");
        Program.Do("wait 6");
        Program.Do("tap");
        for (int i = 0; i < 30; i++)
        {
            Program.Do("wait 1");
            twice = Math.Max(twice, Program.controller.transform.localPosition.y);
        }
        // A single jump peaks near 1 unit; two taps 6 waits apart peak more than 0.5 above it, and
        // three taps give three jump sounds.
        Assert.InRange(single, 0.9f, 1.1f);
        Assert.True(twice > single + 0.5f);
        Assert.Equal(3, output.ToString().Split("sound: jump").Length - 1);
    }

    [Fact]
    public void TheSoundButtonFlipsTheSwitchAndSilencesTheGame()
    {
        Begin();
        Program.Do("sound");
        // Flipping the switch stores 0, and the tap after play prints no sound line.
        Assert.Equal(0, PlayerPrefs.GetInt(Consts.PLAYERPREF_SOUNDSWITCH));
        Assert.Contains(" | sound off", Program.Screen());
        Program.Do("play");
        StringWriter output = Listen();
        Program.Do("tap");
        Assert.DoesNotContain("sound:", output.ToString());
    }

    [Fact]
    public void TheLevelHasItsPliesFromPooledTracks()
    {
        Run(25);
        HashSet<Track> tracks = new HashSet<Track>();
        Play(2000, () =>
        {
            tracks.UnionWith(Object.FindObjectsOfType<Track>());
            return Marker() != null;
        });
        // The expected y is -45.96 - 3.5108 + 0.5, about -48.97, compared to 2 decimal places.
        Assert.Equal(-3.83f * 12 - 3.83f * 11 / 12 + 0.5f, Marker().transform.position.y, 2);
        // tracks gathers every active Track seen on any pass, so this caps how many distinct
        // instances the whole level used.
        Assert.True(tracks.Count <= 7);
    }

    [Fact]
    public void ObstaclesAreOfKindsTheLevelReachedAndNoneOnTheFirstInnerHalf()
    {
        foreach (int level in new[] { 0, 3 })
        {
            for (int seed = 0; seed < 10; seed++)
            {
                // Ten seeds per level guard against a lucky layout; level 0 may hold only spikes,
                // level 3 also holes, and no obstacle's parent may sit between y -7.4 and -5.7.
                Random.InitState(seed);
                Begin(level);
                foreach (Obstacle obstacle in Object.FindObjectsOfType<Obstacle>())
                {
                    Assert.True(obstacle.obstacleType == FloorObstacleType.Spikes || level == 3 && obstacle.obstacleType == FloorObstacleType.Hole);
                    Assert.NotInRange(obstacle.transform.parent.position.y, -7.4f, -5.7f);
                }
            }
        }
    }

    [Fact]
    public void AHitStopsTheBallForTheContinuePopupAndTheVideoResumesItInvincible()
    {
        Run();
        // Spikes are never jumped, so play ends at the first spike hit with the continue popup
        // open; 20 more waits leave the ball where it stopped.
        Play(1000, () => Open(Program.continuePopup), FloorObstacleType.Spikes);
        float stopped = Program.ball.transform.position.y;
        Program.Do("wait 20");
        Assert.Equal(stopped, Program.ball.transform.position.y);

        Obstacle[] obstacles = Object.FindObjectsOfType<Obstacle>();
        // The AdManager stub reports any rewarded video as watched.
        Program.Do("ad");
        Assert.False(Open(Program.continuePopup));
        Play(140, () => Program.scoreText.text == "2", FloorObstacleType.Spikes);
        Assert.False(Open(Program.continuePopup) || Open(Program.restartPopup));
        // The ball went past these unjumped obstacles, yet no popup opened and all are still
        // active, so they were neither hit nor smashed.
        Obstacle[] passed = obstacles.Where(o => o.transform.position.y < stopped - 0.5f && o.transform.position.y > Program.ball.transform.position.y - 1f).ToArray();
        Assert.NotEmpty(passed);
        Assert.All(passed, o => Assert.True(o.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(FloorObstacleType.Spikes, 0f)]
    [InlineData(FloorObstacleType.Hole, -4f)]
    public void ASecondHitPlaysTheDeathForItsKindAndTheRestartPopupReloads(FloorObstacleType kind, float drop)
    {
        Run(3);
        Play(2000, () => Open(Program.continuePopup), kind);
        Program.Do("ad");
        Play(2000, () => Open(Program.restartPopup), kind);
        // After the second hit the controller rests at 0 for spikes or -4 for a hole, with its
        // renderer off.
        Assert.Equal(drop, Program.controller.transform.localPosition.y, 2);
        Assert.False(Program.controller.GetComponent<MeshRenderer>().enabled);

        LevelManager level = LevelManager.instance;
        Program.Do("wait 1");
        // Restart reloads the scene: the start popup is open again and LevelManager.instance is a
        // new object, since Engine.Load destroys every object before rebuilding.
        Program.Do("restart");
        Assert.True(Open(Program.startPopup));
        Assert.NotSame(level, LevelManager.instance);
    }

    [Fact]
    public void SevenJumpsGiveAttackModeThatSmashesTheNextObstacle()
    {
        Run();
        Play(2000, () => Program.controller.IsAttack());
        // Spikes are not jumped below, so the next obstacle must be deactivated before any hit
        // opens the continue popup.
        Program.Do("wait 20");
        Obstacle next = Program.Ahead().Item1;
        Play(1000, () => !next.gameObject.activeSelf || Open(Program.continuePopup), FloorObstacleType.Spikes);
        Assert.False(Open(Program.continuePopup));
    }

    [Fact]
    public void ReachingTheLevelEndSavesAndLoadsTheNextLevel()
    {
        Run();
        // Finishing level 0 stores 1 as the current level and shows the start popup again.
        Play(2000, () => PlayerPrefs.GetInt(Consts.PLAYERPREF_CURRENT_LEVEL) == 1);
        Assert.Equal(1, LevelManager.instance.GetCurrentLevel());
        Assert.True(Open(Program.startPopup));

        Program.Do("play");
        Play(2000, () => Marker() != null && Program.ball.transform.position.y - Marker().transform.position.y < 0.5f);
        Program.Do("tap");
        Program.Do("wait 4");
        Program.Do("tap");
        Play(200, () => PlayerPrefs.GetInt(Consts.PLAYERPREF_CURRENT_LEVEL) == 2);
    }

    [Fact]
    public void TheNextBackgroundSectionFollowsBelowWithColoursThatContinue()
    {
        Run();
        // Background sections are found as colliders of radius 10; the stub's GetColor throws for
        // a name never set, so these reads also show the colours were assigned.
        MeshRenderer[] sections = Object.FindObjectsOfType<Collider>().Where(c => c.radius == 10f).Select(c => c.GetComponent<MeshRenderer>()).ToArray();
        Color end = sections[0].material.GetColor("_Color3");
        Play(1000, () => sections[0].gameObject.tag == Consts.TAG_BACKGROUND_NEXT);
        // The moved section sits 20 below the other, and its first colour continues its old third
        // colour.
        Assert.Equal(sections[1].transform.position.y - 20f, sections[0].transform.position.y);
        Assert.Equal(end, sections[0].material.GetColor("_Color1"));
        Assert.NotEqual(end, sections[1].material.GetColor("_Color1"));
    }

    [Fact]
    public void PassedObstaclesScoreWithTheGaugeAndTheBestIsSavedAndShown()
    {
        Run();
        StringWriter output = Listen();
        Play(1000, () => Program.scoreText.text == "1");
        Assert.Contains("sound: score", output.ToString());
        // The first point is also the new best.
        Assert.Equal(1, PlayerPrefs.GetInt(Consts.PLAYERPREFS_HIGHSCORE));
        string gauge = Program.gaugeText.text;

        PlayerPrefs.SetInt(Consts.PLAYERPREFS_HIGHSCORE, 50);
        Play(1000, () => Program.scoreText.text == "2");
        // With the best raised to 50, the gauge percentage rises, the last score becomes 2 and the
        // best stays 50.
        Assert.True(int.Parse(Program.gaugeText.text.TrimEnd('%')) > int.Parse(gauge.TrimEnd('%')));
        Assert.Equal(2, PlayerPrefs.GetInt(Consts.PLAYERPREF_LAST_SCORE));
        Assert.Equal(50, PlayerPrefs.GetInt(Consts.PLAYERPREFS_HIGHSCORE));
        Play(1000, () => Open(Program.continuePopup), FloorObstacleType.Spikes);
        // After a spike hit the screen shows the raised best.
        Assert.Contains("Best : 50", Program.Screen());
    }

    [Fact]
    public void MoreGamesOpensThePublishersPage()
    {
        Begin();
        StringWriter output = Listen();
        Program.Do("more");
        // The link reaches the console through the stub's OpenURL print.
        Assert.Contains("open url: http://u3d.as/9cs", output.ToString());
    }
}
