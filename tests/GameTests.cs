/*
 * Runs the whole example through Program.Main with scripted standard input and checks what it
 * prints. Play resets the static state that outlives a run, feeds the script and returns the last
 * printed block, and Then plays one more line in the same scene. Frame counts turn into time at
 * the stub's fixed 0.02 s, so 50 frames are one second.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Unity.Netcode;
using Unity.Netcode.Transports.UNET;
using Xunit;

// Each test starts the example from "Boot" and plays it as a player would, line by line.
public class GameTests
{
    /// <summary>
    /// The spaces around Ace reach the field unchanged, since Program keeps the text after the
    /// second space, yet the expectations below show the name as "Ace".
    /// </summary>
    const string Host = "type playerName  Ace \ntype hostPort 7777\nclick Host\nclick Multiplayer 0\n";
    const string Join = "type serverIP 127.0.0.1\ntype serverPort 7778\ntype playerName Bo\nclick Host\nclick Connect\nclick Multiplayer 1\n";
    readonly StringWriter output = new StringWriter();

    static GameObject Ship => GameObject.Find("player 0");
    static MPAsteroid[] Rocks => Engine.Objects.Select(o => o.GetComponent<MPAsteroid>()).Where(a => a != null).ToArray();
    static MPAsteroid Dropped => Rocks.Single(a => a.Size.Value == MPAsteroid.Sizes.Small);
    static GameObject Shot => Engine.Objects.Single(o => o.name == "Shot(Clone)");

    // A new process: the game's static state as it starts, then the lines; returns what the player sees last.
    string Play(string input, params string[] args)
    {
        Options.Menu.Clear();
        // Static fields outlive Program.Main, so without this the players and joins of an earlier
        // test would carry over.
        MPController.players.Clear();
        MPController.playerJoins = 0;
        Engine.Quit = false;
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Program.Main(args);
        return Seen();
    }

    string Then(string line)
    {
        Program.Play(line);
        return Seen();
    }

    /// <summary>
    /// Each printed block begins with "scene ", so the last block runs from its final occurrence to
    /// the end.
    /// </summary>
    string Seen() => output.ToString().Substring(output.ToString().LastIndexOf("scene "));

    [Fact]
    public void BootSetsUpTheOptionsAndShowsTheEmptyMenu()
    {
        // Boot is never printed, because the settle loop waits until the pending MainMenu load has
        // happened.
        Assert.Equal("scene MainMenu\n", Play(""));
        Assert.Equal(50, Options.Multiplayer["mapXSize"]);
    }

    [Fact]
    public void TheMenuRemembersWhatWasEntered()
    {
        Assert.Equal("scene MainMenu\nserverIP \"127.0.0.1\"\nserverPort \"7778\"\nplayerName \"Bo\"\n", Play(Join + "Escape"));
    }

    [Fact]
    public void HostingShowsTheNamedShipAtItsCornerTheCentreAsteroidAndTheStars()
    {
        Assert.Equal("scene MultiplayerGame\nplayer 0 (-25.00, 25.00, 0.00)\nAsteroid(Clone) (0.00, 0.00, 0.00)\nName \"Ace\"\n", Play(Host));
        var transport = NetworkManager.Singleton.GetComponent<UNetTransport>();
        Assert.Equal(("127.0.0.1", 7777, 7777, true), (transport.ConnectAddress, transport.ConnectPort, transport.ServerListenPort, NetworkManager.Singleton.IsHost));
        var centre = Rocks.Single();
        Assert.Equal((MPAsteroid.Sizes.Chungus, 5f, 10f), (centre.Size.Value, centre.transform.localScale.x, centre.GetComponent<Rigidbody2D>().angularVelocity));
        Assert.Equal(100, Engine.Objects.Count(o => o.name == "Star(Clone)"));
    }

    [Fact]
    public void JoiningStartsAClientAtTheTypedAddressWithoutACentreAsteroid()
    {
        Assert.Equal("scene MultiplayerGame\nplayer 0 (25.00, 25.00, 0.00)\nName \"Bo\"\n", Play(Join));
        var transport = NetworkManager.Singleton.GetComponent<UNetTransport>();
        Assert.Equal(("127.0.0.1", 7778, false), (transport.ConnectAddress, transport.ConnectPort, NetworkManager.Singleton.IsServer));
    }

    [Fact]
    public void NoGraphicsStartsADedicatedServerWithoutAShip()
    {
        Play("", "-nographics");
        // The whole output is compared: no ship line and no Name text, and "Server Started" comes
        // before the only block.
        Assert.Equal("Server Started\nscene MultiplayerGame\nAsteroid(Clone) (0.00, 0.00, 0.00)\n", output.ToString());
        Assert.True(NetworkManager.Singleton.IsServer);
    }

    [Fact]
    public void FlyingTurnsThrustsAndTheCameraFollows()
    {
        // 25 frames at Horizontal=1 turn the ship, then 50 frames of thrust, one second, move it
        // 5.10 along x with y unchanged.
        Assert.Contains("player 0 (-19.90, 25.00, 0.00)", Play(Host + "25 Horizontal=1\n50 Vertical=1 Boost=1"));
        // Camera Update runs before Engine.Physics moves the ship, so the camera trails by one
        // frame's movement; the range allows for that.
        Assert.InRange(Camera.main.transform.position.x, -20.2f, -19.9f);
        Assert.Equal(-10, Camera.main.transform.position.z);
    }

    [Fact]
    public void SpaceFiresOneShotFromTheNoseNoFasterThanTheFireDelay()
    {
        Assert.Contains("Shot(Clone) (-25.00, 30.60, 0.00)", Play(Host + "Space\nSpace"));
        // Twelve frames plus the two Space lines' own put the next Space 0.28 s after the first
        // shot, past the 0.25 s fireDelay, so a second shot appears.
        Then("12");
        Assert.Equal(2, Then("Space").Split("Shot(Clone)").Length - 1);
    }

    [Fact]
    public void ShotsFlyWithTheShipsVelocity()
    {
        Play(Host + "50 Vertical=1\nSpace");
        Assert.Equal(15 + Ship.GetComponent<Rigidbody2D>().velocity.y, Shot.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void TheMapsEdgeStopsTheShipAndShotsAreGoneTenPastIt()
    {
        Assert.Contains("Shot(Clone)", Play(Host + "25 Horizontal=-1\n200 Vertical=1 Boost=1\nSpace"));
        Assert.Equal(-50, Ship.transform.position.x);
        // On the server, MPShotController destroys a shot once |x| or |y| passes mapXSize plus 10.
        Assert.DoesNotContain("Shot", Then("20"));
    }

    [Fact]
    public void ShootingADroppedAsteroidScoresAndTakesItAndTheShot()
    {
        Play(Host + "Return");
        var seen = Then("Space");
        Assert.Contains("Score \"Score: 1\"", seen);
        Assert.DoesNotContain("Shot", seen);
        Assert.Single(Rocks);
    }

    [Fact]
    public void AHitTakesOneHealthAndABigAsteroidSplitsAndComesBackAtTheCentre()
    {
        Play(Host + "Return");
        var rock = Dropped;
        Assert.Equal((1, 1 / 3f), (rock.Health.Value, rock.transform.localScale.x));
        rock.Size.Value = MPAsteroid.Sizes.Big;
        rock.Health.Value = 2;
        Then("Space");
        Assert.Equal(1, rock.Health.Value);
        Then("12");
        rock.transform.position = new Vector3(-25, 30, 0);
        Assert.Contains("Score \"Score: 1\"", Then("Space"));
        // The killed Big rock split into numSplit, 2, Medium rocks of health 2 and scale 0.5 and
        // came back as a Big one of health 3 and scale 1, while the Chungus keeps 1000.
        Assert.Equal(new[] { "Medium 2 0.5", "Medium 2 0.5", "Big 3 1", "Chungus 1000 5" }, Rocks.OrderBy(a => a.Size.Value).Select(a => $"{a.Size.Value} {a.Health.Value} {a.transform.localScale.x}"));
        Assert.InRange(Rocks.Single(a => a.Size.Value == MPAsteroid.Sizes.Big).transform.position.x, -0.1f, 0.1f);
    }

    [Fact]
    public void CrashingIntoTheCentreAsteroidRespawnsTheShipWithScoreZero()
    {
        var seen = Play(Host + "Return\nSpace\n260\n38 Horizontal=1\n150 Vertical=1 Boost=1");
        Assert.Contains("Score \"Score: 0\"", seen);
        Assert.Contains("DeathMessage \"You died to Asteroid\"", seen);
    }

    [Fact]
    public void AShotNamesItsShooterForThreeSeconds()
    {
        Play(Host + "260\nSpace");
        Ship.transform.position = Shot.transform.position;
        var seen = Then("");
        Assert.Contains("DeathMessage \"You died to Ace\"", seen);
        Assert.DoesNotContain("Shot", seen);
        // 145 frames after the hit are 2.9 s and the message stays; 10 more make 3.1 s and it is
        // gone.
        Assert.Contains("DeathMessage", Then("145"));
        Assert.DoesNotContain("DeathMessage", Then("10"));
    }

    [Fact]
    public void TheSpawnShieldLastsFiveSecondsAndMTogglesIt()
    {
        Play(Host + "M");
        // Find skips inactive objects, so null means the shield is hidden after the first M.
        Assert.Null(GameObject.Find("Shield"));
        Then("M");
        // 240 frames, 4.8 s, plus the few before, leave the shield up and the collider off; 20
        // more frames pass 5 s.
        Then("240");
        Assert.NotNull(GameObject.Find("Shield"));
        Assert.False(Ship.GetComponent<EdgeCollider2D>().enabled);
        Then("20");
        Assert.Null(GameObject.Find("Shield"));
        Assert.True(Ship.GetComponent<EdgeCollider2D>().enabled);
    }

    [Fact]
    public void ReturnDropsASmallAsteroidFiveAboveTheShip()
    {
        Play(Host + "Return");
        Assert.InRange(Dropped.transform.position.y, 29.9f, 30.1f);
    }

    [Fact]
    public void AsteroidsArePushedAndSpunAndGoneTenPastTheEdge()
    {
        Play(Host + "Return");
        var body = Dropped.GetComponent<Rigidbody2D>();
        Assert.NotEqual(default, body.velocity);
        Assert.NotEqual(0, body.angularVelocity);
        // y 61 is more than ten past the edge of 50 that stopped the ship, so one frame removes
        // it.
        Dropped.transform.position = new Vector3(0, 61, 0);
        Then("");
        Assert.Single(Rocks);
    }

    [Fact]
    public void EscapeLeavesTheGameForTheMenuAndAGameHostedAfterJoiningScoresForItsOwnShip()
    {
        Assert.Equal("scene MainMenu\nhostPort \"7777\"\nplayerName \"Ace\"\n", Play(Host + "Escape"));
        Assert.False(NetworkManager.Singleton.IsServer);
        Assert.Contains("Score \"Score: 1\"", Play(Join + "Escape\n" + Host + "Return\nSpace"));
    }

    [Fact]
    public void SingleplayerLoadsRestartsAndGoesBackToTheMenu()
    {
        Assert.StartsWith("scene SingleplayerGame", Play("click Singleplayer"));
        var first = GameObject.Find("SinglePlayerClick");
        Assert.StartsWith("scene SingleplayerGame", Then("click Restart"));
        Assert.NotSame(first, GameObject.Find("SinglePlayerClick"));
        Assert.StartsWith("scene MainMenu", Then("click Menu"));
    }

    [Fact]
    public void QuitPrintsQuitAndEndsTheProgram()
    {
        Play("click QuitGame\nclick Singleplayer");
        // QuitGame prints QUIT and stops the loop, so the Singleplayer click is never played and
        // the last block is still the menu.
        Assert.EndsWith("QUIT\nscene MainMenu\n", output.ToString());
    }
}
