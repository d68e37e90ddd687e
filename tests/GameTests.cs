/*
 * Plays whole rounds through the start's own BuildScene and Step, as the host does, then checks
 * which texts, buttons and arena are shown, the score texts, the tagged objects and their
 * positions. xunit makes a new instance per test, so the field initialiser gives each test a fresh
 * scene. Begin runs the title frame and clicks Start, so a head is in play. Place clones prefabs
 * into the scene at y = 1, the height of the walls and of Screen's spheres, and EnemyBullet aims a
 * placed bullet. Destroy only takes effect at the end of a frame, so removals are checked after a
 * Step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: xunit runs its tests one at a time, so no two share the stand-in's scene at once. Each builds a
// fresh scene with the start's own method and plays it as the host does.
public class GameTests
{
    /// <summary>
    /// BuildScene starts with NewScene, which empties the static scene, so nothing left by an
    /// earlier test survives.
    /// </summary>
    GameController game = Program.BuildScene();

    EnemyController EnemyPrefab => game.enemyPrefab.GetComponent<EnemyController>();
    PlayerController HeadPrefab => game.playerPrefab.GetComponent<PlayerController>();
    /// <summary>
    /// Find sees only active objects, and clones are named "name(Clone)", so this is the live head
    /// spawned from the prefab named Head, or null once none is active.
    /// </summary>
    static GameObject Head => GameObject.Find("Head(Clone)");

    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    static GameObject Place(GameObject prefab, float x, float z) => Object.Instantiate(prefab, new Vector3(x, 1, z), new Quaternion(0, 0, 0, 0));

    // The title frame, then a click on Start: the head is in play.
    static void Begin()
    {
        // Runs Start on the GameController while the title is up. The click then calls the Start
        // button's listeners and runs one more frame.
        Engine.Frame();
        Program.Step("click Start");
    }

    void EnemyBullet(float x, float z, float dx, float dz)
    {
        // The direction is set on the clone after Instantiate, so it applies only to this bullet.
        Place(EnemyPrefab.enemyBulletPrefab, x, z).GetComponent<EnemyBulletTravel>().bulletDir = new Vector3(dx, 0, dz);
    }

    /// <summary>
    /// Same order as Screen's list, with the arena added as index 7.
    /// </summary>
    bool[] Shown() => new[] { game.title.gameObject, game.titleBody.gameObject, game.startButton.gameObject, game.scoreText.gameObject,
        game.highScoreText.gameObject, game.gameOverText.gameObject, game.restartButton.gameObject, game.arena }.Select(g => g.activeSelf).ToArray();

    [Fact]
    public void TitleThenStartShowsTheScoreTheArenaAndAHead()
    {
        Engine.Frame();
        Assert.Equal(new[] { true, true, true, false, false, false, false, false }, Shown());
        Program.Step("click Start");
        Assert.Equal(new[] { false, false, false, true, true, false, false, true }, Shown());
        Assert.Equal("Score: 0", game.scoreText.text);
        Assert.Equal("High Score: 0", game.highScoreText.text);
        GameObject head = Assert.Single(Tagged("Head"));
        Assert.Equal("Head(Clone)", head.name);
        // The test accepts either 0 or 1 on each axis for the spawn cell.
        Assert.Contains(head.transform.position.x, new[] { 0f, 1f });
        Assert.Contains(head.transform.position.z, new[] { 0f, 1f });
    }

    [Fact]
    public void EachKeyMovesTheHeadOneCellAndAWallBlocksIt()
    {
        Begin();
        Transform head = Head.transform;
        // Keys use the names Input receives. KeyCode.UpArrow maps to "up" by dropping "Arrow" and
        // lowering the case, so arrows and letters are checked alike.
        foreach (var (key, dx, dz) in new[] { ("w", 0, 1), ("s", 0, -1), ("a", -1, 0), ("d", 1, 0), ("up", 0, 1), ("down", 0, -1), ("left", -1, 0), ("right", 1, 0) })
        {
            Vector3 before = head.position;
            Program.Step(key);
            Assert.Equal((before.x + dx, before.z + dz), (head.position.x, head.position.z));
        }
        // The wall at x = 8 spans 7.5 to 8.5, so 7 is the last cell inside; pressing d there must
        // leave x at 7.
        head.position = new Vector3(7, 1, head.position.z);
        Program.Step("d");
        Assert.Equal(7, head.position.x);
    }

    [Fact]
    public void EatingAPelletGrowsASegmentInTheCellLeftAndHealsEverySegment()
    {
        Begin();
        Vector3 start = Head.transform.position;
        Place(EnemyPrefab.pelletPrefab, start.x + 1, start.z);
        // A second pellet one cell further on must survive the first step and is eaten by the
        // second.
        Place(EnemyPrefab.pelletPrefab, start.x + 2, start.z);
        Program.Step("d");
        Assert.Single(Tagged("Pellet"));
        GameObject first = Assert.Single(Tagged("Body"));
        // The new segment sits in the cell the head just left.
        Assert.Equal(start.x, first.transform.position.x);
        Material[] mats = first.GetComponent<BodyDamage>().bodyMats;
        // Heading down from 0.9 above the segment's cell, the bullet should hit that segment
        // within one frame, giving material index 1.
        EnemyBullet(start.x, start.z + 0.9f, 0, -1);
        Program.Step("");
        Assert.Same(mats[1], first.GetComponent<Renderer>().material);

        Program.Step("d");
        Assert.Empty(Tagged("Pellet"));
        // SnakeBody is ordered front first: the newest cell at start.x + 1, then start.x.
        Assert.Equal(new[] { start.x + 1, start.x }, Head.GetComponent<PlayerController>().SnakeBody.Select(b => b.transform.position.x));
        Assert.All(Tagged("Body"), b => Assert.Same(mats[0], b.GetComponent<Renderer>().material));
    }

    [Fact]
    public void SpaceFiresTheWayTheHeadFacesAtMostOncePerFireRateAndTheWallStopsTheBullet()
    {
        Begin();
        // z = 5, then w moves the head to z = 6 facing +z. The shot should then sit between 6.5
        // and the wall's inner face at 7.5.
        Head.transform.position = new Vector3(Head.transform.position.x, 1, 5);
        Program.Step("w");
        Program.Step("space");
        GameObject bullet = Assert.Single(Tagged("PlayerBullet"));
        Assert.Equal(new Vector3(0, 0, 1), bullet.GetComponent<PlayerBulletTravel>().bulletDir);
        Assert.InRange(bullet.transform.position.z, 6.5f, 7);
        // A second Space in the next frame falls within the fire rate, so still one bullet.
        Program.Step("space");
        Assert.Single(Tagged("PlayerBullet"));
        Program.Step("");
        // One frame on, the bullet has reached the wall and is gone.
        Assert.Empty(Tagged("PlayerBullet"));
    }

    [Fact]
    public void AKillLeavesAPelletAndScoresByLengthAndTheHighScoreOnlyRises()
    {
        Begin();
        Vector3 start = Head.transform.position;
        Place(EnemyPrefab.pelletPrefab, start.x + 1, start.z);
        Program.Step("d");
        Place(game.enemyPrefab, start.x + 3, start.z);
        Program.Step("space");
        Program.Step("2");
        Assert.Empty(Tagged("Enemy"));
        Assert.Equal(start.x + 3, Assert.Single(Tagged("Pellet")).transform.position.x);
        // With one segment the kill scores 20. After the restart below, with no segment, it scores
        // 10.
        Assert.Equal("Score: 20", game.scoreText.text);
        Assert.Equal("High Score: 20", game.highScoreText.text);

        // This bullet lands on the head's cell, ending the round so that Restart becomes active.
        EnemyBullet(start.x + 1, start.z + 0.9f, 0, -1);
        Program.Step("");
        Program.Step("click Restart");
        start = Head.transform.position;
        Place(game.enemyPrefab, start.x + 2, start.z);
        Program.Step("space");
        Program.Step("2");
        Assert.Equal("Score: 10", game.scoreText.text);
        Assert.Equal("High Score: 20", game.highScoreText.text);
    }

    [Fact]
    public void EnemiesSpawnOnlyOnEdgeStripCellsFreeOfHeadAndBody()
    {
        // Both chances are set on the prefab, so spawned clones, which copy its public fields,
        // neither shoot nor move.
        EnemyPrefab.attackChance = 0;
        EnemyPrefab.moveChance = 0;
        Begin();
        Head.transform.position = new Vector3(-6, 1, 0);
        var corners = new[] { (-6f, -6f), (-6f, 7f), (7f, -6f), (7f, 7f) };
        for (int x = -6; x <= 7; x++)
        {
            for (int z = -6; z <= 7; z++)
            {
                // The strip is the two outer rows of cells on each side of the 14-by-14 interior.
                // Every strip cell but the four corners and the head's cell (-6, 0) gets a body
                // segment.
                bool strip = x <= -5 || x >= 6 || z <= -5 || z >= 6;
                if (strip && !corners.Contains((x, z)) && (x, z) != (-6, 0))
                {
                    Place(HeadPrefab.bodyPrefab, x, z);
                }
            }
        }
        // Four spawns at most, one for each free corner: a fifth would find no free cell.
        game.enemySpawnRate = 0.1f;
        // Twelve frames of 0.1 s, with a spawn every 0.1 s, give more chances to spawn than there
        // are free corners.
        Program.Step("12");
        GameObject[] enemies = Tagged("Enemy");
        Assert.NotEmpty(enemies);
        Assert.All(enemies, e => Assert.Contains((e.transform.position.x, e.transform.position.z), corners));
    }

    [Fact]
    public void AfterItsDelayAnEnemyShootsAtTheHeadOrStepsTowardItUnlessABodyIsAhead()
    {
        Begin();
        Vector3 start = Head.transform.position;
        EnemyController shooter = Place(game.enemyPrefab, start.x + 3, start.z).GetComponent<EnemyController>();
        shooter.attackChance = 1;
        EnemyController walker = Place(game.enemyPrefab, start.x - 3, start.z).GetComponent<EnemyController>();
        EnemyController blocked = Place(game.enemyPrefab, start.x, start.z + 2).GetComponent<EnemyController>();
        foreach (EnemyController mover in new[] { walker, blocked })
        {
            mover.attackChance = 0;
            mover.moveChance = 1;
        }
        // This segment lies between blocked and the head, so blocked must not step toward it.
        Place(HeadPrefab.bodyPrefab, start.x, start.z + 1);
        Program.Step("10");
        Assert.Empty(Tagged("EnemyBullet"));
        // Within the first ten frames the enemies' delay has not passed: no shot and no step.
        Assert.Equal(start.x - 3, walker.transform.position.x);

        Program.Step("2");
        // The shooter stands at +x of the head, so it fires along -x.
        Assert.Equal(new Vector3(-1, 0, 0), Assert.Single(Tagged("EnemyBullet")).GetComponent<EnemyBulletTravel>().bulletDir);
        Assert.Equal(start.x - 2, walker.transform.position.x);
        Assert.Equal(start.z + 2, blocked.transform.position.z);
    }

    [Fact]
    public void TheThirdEnemyHitOnASegmentCutsItAndEverySegmentBehind()
    {
        Begin();
        Vector3 start = Head.transform.position;
        for (int i = 1; i <= 3; i++)
        {
            Place(EnemyPrefab.pelletPrefab, start.x + i, start.z);
            Program.Step("d");
        }
        List<GameObject> body = Head.GetComponent<PlayerController>().SnakeBody;
        // After three pellets the body is [start.x+2, start.x+1, start.x]. Index 1 is the middle,
        // and the bullet aims at its cell.
        GameObject middle = body[1];
        Material[] mats = middle.GetComponent<BodyDamage>().bodyMats;
        for (int hit = 1; hit <= 2; hit++)
        {
            EnemyBullet(start.x + 1, start.z + 0.9f, 0, -1);
            Program.Step("");
            Assert.Same(mats[hit], middle.GetComponent<Renderer>().material);
        }
        EnemyBullet(start.x + 1, start.z + 0.9f, 0, -1);
        // Two frames, so the cut and its pending Destroys both complete.
        Program.Step("2");
        GameObject front = Assert.Single(Tagged("Body"));
        // The controller's own list is trimmed, leaving just the front segment.
        Assert.Same(front, Assert.Single(body));
        Assert.Equal(start.x + 2, front.transform.position.x);
    }

    [Fact]
    public void AnEnemyBulletOnTheHeadOrAnEnemyInItsCellEndsTheGameAndStopsTheEnemies()
    {
        Begin();
        Vector3 start = Head.transform.position;
        EnemyController enemy = Place(game.enemyPrefab, start.x + 3, start.z).GetComponent<EnemyController>();
        enemy.attackChance = 1;
        EnemyBullet(start.x, start.z + 0.9f, 0, -1);
        Program.Step("");
        AssertGameOver();
        Program.Step("20");
        // Twenty frames with attackChance 1 and no bullet show that enemies stop after the game
        // ends.
        Assert.Empty(Tagged("EnemyBullet"));
        Assert.Same(enemy.gameObject, Assert.Single(Tagged("Enemy")));

        // game must be reassigned: the old controller and its prefabs are not in the new scene.
        game = Program.BuildScene();
        Begin();
        start = Head.transform.position;
        // The enemy sits in the cell that d moves the head into.
        Place(game.enemyPrefab, start.x + 1, start.z);
        Program.Step("d");
        AssertGameOver();
    }

    void AssertGameOver()
    {
        Assert.Empty(Tagged("Head"));
        Assert.Equal(new[] { false, false, false, true, true, true, true, true }, Shown());
        Assert.Equal("Game Over", game.gameOverText.text);
    }

    [Fact]
    public void RestartClearsTheRoundKeepsTheHighScoreAndPutsANewHeadInPlay()
    {
        Begin();
        // The Restart button is inactive during play and Find skips inactive objects, so this
        // click does nothing but run a frame.
        Program.Step("click Restart");
        Assert.Single(Tagged("Head"));
        Vector3 start = Head.transform.position;
        Place(EnemyPrefab.pelletPrefab, start.x + 1, start.z);
        Program.Step("d");
        Place(game.enemyPrefab, start.x + 3, start.z);
        Place(game.enemyPrefab, start.x - 3, start.z);
        Program.Step("space");
        Program.Step("2");
        // A player bullet and a motionless enemy bullet are left in play, so that Restart must
        // clear them.
        Place(HeadPrefab.bulletPrefab, start.x - 2, start.z + 3);
        EnemyBullet(start.x - 1, start.z + 3, 0, 0);
        // This bullet hits the head, ending the round before the Restart click.
        EnemyBullet(start.x + 1, start.z + 0.9f, 0, -1);
        Program.Step("");
        Assert.Equal("Score: 20", game.scoreText.text);

        Program.Step("click Restart");
        foreach (string tag in new[] { "Body", "Enemy", "Pellet", "EnemyBullet", "PlayerBullet" })
        {
            Assert.Empty(Tagged(tag));
        }
        Assert.Equal(new[] { false, false, false, true, true, false, false, true }, Shown());
        Assert.Equal("Score: 0", game.scoreText.text);
        Assert.Equal("High Score: 20", game.highScoreText.text);
        Vector3 head = Assert.Single(Tagged("Head")).transform.position;
        Assert.Contains(head.x, new[] { 0f, 1f });
        Assert.Contains(head.z, new[] { 0f, 1f });
    }
}
