/*
 * Each test starts from the freshly built scene, spawns glyphs through the Glyph prefab, then
 * plays mouse commands through Player.Command with the console captured. It checks three things:
 * the printed show tree, the sorted glyph set and the counter text. RightClick and Drag build the
 * command scripts that the tests use. The host's scene, input and clock are static and shared, so
 * tests must run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The scene is one, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the game does, played through the host's scene, frames and mouse commands.
public class GameTests
{
    public GameTests()
    {
        // xUnit builds a new instance for each test, and Load clears the scene, coroutines and
        // mouse state before rebuilding, so every test begins at the opening.
        Player.Load();
    }

    // Runs the commands, one a line, and returns what was printed.
    static string Play(string commands)
    {
        StringWriter output = new StringWriter();
        // Debug.Log also writes to the console, so logged lines appear in the returned text next
        // to the show output.
        Console.SetOut(output);
        foreach (string line in commands.Split('\n'))
        {
            Player.Command(line);
        }
        return output.ToString();
    }

    // A glyph as the scripts spawn one, on the line y = 2, clear of the opening's glyph at the origin.
    static Draggable Spawn(int level, bool red, float x)
    {
        // The spawned glyph is the newest object, so the mouse hits it before any older glyph at
        // the same point. Init runs before the next frame calls its Start.
        GameObject glyph = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Glyph"), new Vector3(x, 2f, 0f), Quaternion.identity);
        glyph.GetComponent<Draggable>().Init(level, red);
        return glyph.GetComponent<Draggable>();
    }

    // The glyphs in the scene, oldest first, as Draggable's merge finds them.
    static Draggable[] Pieces()
    {
        // FindObjectsOfType builds an array of the asked type, so this cast holds, and it keeps
        // scene order.
        return (Draggable[])Object.FindObjectsOfType(typeof(Draggable));
    }

    // The glyphs in the scene, sorted, such as "b3 r7" for a black 3 and a red 7.
    static string Glyphs()
    {
        // Sorting makes the string independent of spawn and merge order.
        return string.Join(" ", Pieces().Select(d => (d.red ? "r" : "b") + d.level).OrderBy(s => s));
    }

    static string RightClick(float x, float y)
    {
        // Every command runs at least one frame: the press happens on the down frame, the release
        // on the up frame, and show prints after one more.
        return Play($"move {x} {y}\ndown 1\nup 1\nshow");
    }

    static string Drag(Draggable glyph, float x, float y)
    {
        Vector3 from = glyph.transform.position;
        // With a step of 1/64 s, wait 1 runs 64 frames of OnMouseDrag before the release.
        return Play($"move {from.x} {from.y}\ndown 0\nmove {x} {y}\nwait 1\nup 0\nshow");
    }

    static string Counter()
    {
        Text text = Object.FindObjectOfType<Text>();
        // Newlines become '/', so "IIII/IIII/IIII/IIII/" is four lines, each ending in a newline.
        return string.Format("{0} a={1:0.00}", text.text.Replace('\n', '/'), text.color.a);
    }

    [Fact]
    public void OpeningShowsTheGoalThenTheBlackSevenToRightClick()
    {
        Assert.Contains("Glyph (0.00, 0.00) Glyphs/Red/7A a=1.00\n  Target", Play("wait 1\nshow"));
        // The goal is only a preview: a right-click does nothing.
        string clicked = RightClick(0f, 0f);
        Assert.Contains("Glyphs/Red/7A", clicked);
        Assert.DoesNotContain("Explosion", clicked);
        Assert.DoesNotContain("Glyphs/", Play("wait 1\nshow"));
        Assert.Contains("Glyph (0.00, 0.00) Glyphs/Black/7A a=1.00\n  Rightclick", Play("wait 1\nshow"));
    }

    [Fact]
    public void RightClickingTheBlackSevenSpawnsTheTutorialPieces()
    {
        // Wait 4 runs 256 frames, past the opening's previews.
        Play("wait 4");
        string shown = RightClick(0f, 0f);
        Assert.Contains("Explosion", shown);
        Assert.Matches(@"Glyphs/Black/3\w a=1.00\n  Drag", shown);
        Assert.Equal("b3 b3 b6 r4", Glyphs());
        Assert.Equal("IIII/IIII/IIII/IIII/ a=0.05", Counter());
    }

    [Fact]
    public void SplittingFollowsTheLevelTableAndLevelOneStays()
    {
        Spawn(5, true, 3f);
        RightClick(3f, 2f);
        Assert.Equal("b2 b3 r2 r3 r3 r4 r7", Glyphs());

        Player.Load();
        Spawn(1, false, 3f);
        Assert.Contains("Explosion", RightClick(3f, 2f));
        Assert.Equal("b1 r7", Glyphs());
        Assert.Equal("IIII/IIII/IIII/IIII/ a=0.05", Counter());
    }

    [Fact]
    public void DroppingOnTheSameColourAndLevelMerges()
    {
        Draggable dragged = Spawn(3, false, -3f);
        Spawn(3, false, 3f);
        Play("move -3 2\ndown 0\nmove 3 2\nwait 1");
        // The glyph follows the mouse while held.
        Assert.InRange(dragged.transform.position.x, 2.9f, 3f);
        Assert.Contains("SmallExplosion", Play("up 0\nshow"));
        Assert.Equal("b4 r7", Glyphs());
        Draggable merged = Pieces().Single(d => d.level == 4);
        Assert.InRange(merged.transform.position.x, 2.9f, 3f);
        Assert.Equal("IIII/IIII/IIII/IIII/ a=0.05", Counter());
    }

    [Theory]
    [InlineData(3, false, 3, true, "b3 r3 r7")]
    [InlineData(3, false, 4, false, "b3 b4 r7")]
    [InlineData(7, false, 7, false, "b7 b7 r7")]
    public void DroppingOnAnotherColourOrLevelOrAtLevelSevenLeavesBoth(int level, bool red, int otherLevel, bool otherRed, string glyphs)
    {
        Draggable dragged = Spawn(level, red, -3f);
        Spawn(otherLevel, otherRed, 3f);
        Assert.DoesNotContain("SmallExplosion", Drag(dragged, 3f, 2f));
        Assert.Equal(glyphs, Glyphs());
    }

    [Fact]
    public void TutorialDragShowsOntoWhenMissedAndGoodLuckWhenMerged()
    {
        Play("wait 4");
        RightClick(0f, 0f);
        Draggable[] pieces = Pieces();
        // The newer pieces, drawn on top, go aside first.
        Drag(pieces[3], -4f, -3f);
        Drag(pieces[2], 4f, -3f);
        Draggable drag = pieces[1];
        Assert.True(drag.drag);
        Assert.Matches(@"Glyphs/Black/3\w a=1.00\n  Onto", Drag(drag, 0f, 3f));
        Vector3 onto = drag.ontoObject.transform.position;
        Assert.Contains("GoodLuck", Drag(drag, onto.x, onto.y));
        Assert.Equal("b4 b6 r4", Glyphs());
    }

    [Fact]
    public void MakingTheRedSevenWinsAndFadesTheRest()
    {
        Draggable other = Spawn(2, false, 0f);
        Draggable dragged = Spawn(6, true, -3f);
        Spawn(6, true, 3f);
        string shown = Drag(dragged, 3f, 2f);
        Assert.Contains("WINNER", shown);
        Assert.Matches(@"Glyphs/Red/7A a=1.00\n  Youwin", shown);
        // Wait 3 runs 192 frames of fading.
        Play("wait 3");
        Assert.True(other.GetComponent<SpriteRenderer>().color.a < 0.05f);
        // The counter eases from black toward grey.
        Assert.True(Object.FindObjectOfType<Text>().color.r > 0.1f);
        Assert.Contains("Glyphs/Red/7A a=1.00", Play("show"));
    }

    [Fact]
    public void CounterCountsDownInBaseFiveAndShowsXWhenMovesRunOut()
    {
        // Show runs one frame, so Start has run, yet the counter still prints an empty or null
        // text with alpha 0.
        Assert.Contains("Counter (0.00, 0.00) \"\" a=0.00", Play("show"));
        Spawn(1, false, 3f);
        // Worked numbers for the count in base five: move 1 leaves 624, which is 4444 in base
        // five. Move 21 leaves 604, which is 4404, hence "IIII/IIII//IIII/". Move 625 leaves 0,
        // and move 626 runs out.
        for (int move = 1; move <= 626; move++)
        {
            RightClick(3f, 2f);
            if (move == 1)
            {
                Assert.Equal("IIII/IIII/IIII/IIII/ a=0.05", Counter());
            }
            else if (move == 21)
            {
                Assert.Equal("IIII/IIII//IIII/ a=1.00", Counter());
            }
            else if (move == 625)
            {
                Assert.Equal("/ a=1.00", Counter());
            }
        }
        Assert.StartsWith("X ", Counter());
    }

    [Fact]
    public void ExplosionExpiresAfterTwoSeconds()
    {
        Spawn(1, false, 3f);
        Assert.Contains("Explosion", RightClick(3f, 2f));
        // Wait 1.9 rounds to 122 frames, and wait 0.1 to 6, with one more frame for each show.
        Assert.Contains("Explosion", Play("wait 1.9\nshow"));
        Assert.DoesNotContain("Explosion", Play("wait 0.1\nshow"));
    }
}
