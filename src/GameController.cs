/*
 * Runs the game's states and score. Start shows the title screen and wires the two buttons.
 * StartGame and RestartGame reset the score, hide the menus and spawn a player head near the
 * origin, and GameOver, called when the head dies, stops play and shows the restart screen. While
 * the game runs, Update spawns an enemy every enemySpawnRate seconds at a free cell near the arena
 * edges. Other scripts find this object by the name GameController, read isGameGoing and report
 * kills through addToScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public Text title;
    public Text titleBody;
    public Button startButton;
    public Text scoreText;
    public Text highScoreText;
    public Text gameOverText;
    public Button restartButton;
    public GameObject arena;
    public GameObject enemyPrefab;
    public GameObject playerPrefab;
    public float enemySpawnRate = 3;
    private int score;
    private int highScore;
    private bool gameIsGoing;
    /// <summary>
    /// Compared with Time.time, which counts from launch, so if the title screen stays up past one
    /// second the first enemy appears on the first running frame.
    /// </summary>
    private float nextEnemySpawn = 1;

    public void addToScore(int points)
    {
        score = score + points;
        UpdateScore();
        UpdateHighScore();
    }

    void SpawnEnemy()
    {
        Vector3 spawnPoint;

        // Picks one of four edge bands. Integer Random.Range excludes its upper bound, so
        // Range(-6, 8) gives -6 to 7 and Range(6, 8) gives 6 or 7. Example: a draw of 0.6 puts x
        // at -6 or -5 and z anywhere from -6 to 7.
        float random = Random.value;
        if (random < 0.25f)
        {
            spawnPoint = new Vector3(Random.Range(-6, 8), 1, Random.Range(6, 8));
        }
        else if (random < 0.50f)
        {
            spawnPoint = new Vector3(Random.Range(-6, 8), 1, Random.Range(-6, -4));
        }
        else if (random < 0.75f)
        {
            spawnPoint = new Vector3(Random.Range(-6, -4) , 1, Random.Range(-6, 8));
        }
        else
        {
            spawnPoint = new Vector3(Random.Range(6, 8) , 1, Random.Range(-6, 8));
        }

        bool allClear = true;
        // Rejects a spawn cell holding the head, a body segment or another enemy.
        Collider[] nearSpawn = Physics.OverlapSphere(spawnPoint, 0.4f);
        foreach(Collider obj in nearSpawn)
        {
            if(obj.tag == "Head" || obj.tag == "Body" || obj.tag == "Enemy")
            {
                allClear = false;
            }
        }

        if (allClear)
        {
            Instantiate(enemyPrefab, spawnPoint, new Quaternion(0, 0, 0, 0));
        }
        else
        {
            // Tries a fresh random point until one is free.
            SpawnEnemy();
        }
    }

    void UpdateScore()
    {
        scoreText.text = "Score: " + score;
    }

    void UpdateHighScore()
    {
        // The high score text is written only when the high score is beaten, so it keeps its last
        // value across restarts.
        if (highScore < score)
        {
            highScore = score;
            highScoreText.text = "High Score: " + highScore;
        }
    }

    public bool isGameGoing()
    {
        return (gameIsGoing);
    }

    public void StartGame()
    {
        score = 0;
        UpdateScore();
        gameIsGoing = true;
        title.gameObject.SetActive(false);
        titleBody.gameObject.SetActive(false);
        startButton.gameObject.SetActive(false);
        scoreText.gameObject.SetActive(true);
        highScoreText.gameObject.SetActive(true);
        arena.gameObject.SetActive(true);
        // Range(0, 2) puts the head at x and z of 0 or 1.
        Instantiate(playerPrefab, new Vector3(Random.Range(0, 2), 1, Random.Range(0, 2)), new Quaternion(0, 0, 0, 0));
    }

    public void GameOver()
    {
        gameIsGoing = false;
        Debug.Log("Game Over!");
        restartButton.gameObject.SetActive(true);
        gameOverText.gameObject.SetActive(true);
    }

    public void RestartGame()
    {
        score = 0;
        UpdateScore();

        // Clears every tagged leftover from the previous round; the head is left out because
        // KillHead destroys it before GameOver shows this button.
        GameObject[] bodies = GameObject.FindGameObjectsWithTag("Body");
        foreach (GameObject body in bodies)
        {
            Destroy(body.gameObject);
        }

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemy in enemies)
        {
            Destroy(enemy.gameObject);
        }

        GameObject[] pellets = GameObject.FindGameObjectsWithTag("Pellet");
        foreach (GameObject pellet in pellets)
        {
            Destroy(pellet.gameObject);
        }

        GameObject[] enemyBullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
        foreach (GameObject bullet in enemyBullets)
        {
            Destroy(bullet.gameObject);
        }

        GameObject[] playerBullets = GameObject.FindGameObjectsWithTag("PlayerBullet");
        foreach (GameObject bullet in playerBullets)
        {
            Destroy(bullet.gameObject);
        }

        restartButton.gameObject.SetActive(false);
        gameOverText.gameObject.SetActive(false);

        gameIsGoing = true;
        Instantiate(playerPrefab, new Vector3(Random.Range(0, 2), 1, Random.Range(0, 2)), new Quaternion(0, 0, 0, 0));
    }

    private void StartButtonClicked()
    {
        StartGame();
    }

    private void RestartButtonClicked()
    {
        RestartGame();
    }

    // Start is called before the first frame update
    void Start()
    {
        title.gameObject.SetActive(true);
        titleBody.gameObject.SetActive(true);
        startButton.gameObject.SetActive(true);
        scoreText.gameObject.SetActive(false);
        highScoreText.gameObject.SetActive(false);
        gameOverText.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(false);
        arena.SetActive(false);
        // The buttons call the private handlers, which forward to StartGame and RestartGame.
        startButton.onClick.AddListener(StartButtonClicked);
        restartButton.onClick.AddListener(RestartButtonClicked);
        gameIsGoing = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameIsGoing)
        {
            // Spawning is time-based rather than frame-based, so spawn pace does not depend on
            // frame rate.
            if (Time.time >= nextEnemySpawn)
            {
                SpawnEnemy();
                nextEnemySpawn = Time.time + enemySpawnRate;
            }
        }
    }
}
