/*
 * Background music player that reads the music setting from the Data prefab in Resources. In the
 * Level scene it picks the clip for the current level type, then plays it if music is enabled.
 * ControlPitch raises the playback speed as an arcade level rises or as a timed run's clock runs
 * down. Switch pauses or resumes the music and writes the new state back to the shared data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BGM : MonoBehaviour {
    public AudioSource audioSource;
    public AudioClip arcade;
    public AudioClip strategy;
    public AudioClip time;

    public LoadData data;

    private void Awake() {
        GameObject dataObj = Resources.Load("Data", typeof(GameObject)) as GameObject;
        data = dataObj.GetComponent<LoadData>();
        // The clip is chosen before playback starts so the right track plays from the beginning.
        SelectBGM();
        PlayMusic();
    }

    private void PlayMusic() {
        if (data.music)
            audioSource.Play();
    }

    private void SelectBGM() {
        // In any other scene the clip set on the AudioSource is kept.
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("Level")) {
            SceneControl sceneControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>();

            switch(sceneControl.levelType) {
                case LevelType.Arcade:
                    if (audioSource.clip != arcade) {
                        audioSource.clip = arcade;
                    }
                    break;
                case LevelType.Strategy:
                    if (audioSource.clip != strategy) {
                        audioSource.clip = strategy;
                    }
                    break;
                case LevelType.Time:
                    if (audioSource.clip != time) {
                        audioSource.clip = time;
                    }
                    break;
            }
        }
    }

    public void ControlPitch(LevelType levelType) {
        switch(levelType) {
            case LevelType.Arcade:
                // Pitch grows by 0.005 per level after the first: level 11 gives 1 + 0.005 * 10 =
                // 1.05.
                int level = GameObject.FindGameObjectWithTag("GameController").GetComponent<InitializeBoard>().level - 1;
                audioSource.pitch = (float)(1 + 0.005 * level);
                // From level 21 on the pitch is held at 1.1, the value the formula reaches at
                // level 21.
                if (level > 20) {
                    audioSource.pitch = 1.1f;
                }
                break;
            case LevelType.Time:
                int currentTime = (int)GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>().currentTime;
                // Under five seconds the pitch is left as it was, so the last change still
                // applies.
                if (currentTime < 5)
                    return;
                // Pitch grows by 0.001 per second below 60: 30 seconds left gives 1 + 0.001 * 30 =
                // 1.03.
                audioSource.pitch = (float)(1 + 0.001 * (60 - currentTime));
                break;
            default:
                break;
        }
    }

    public void Switch() {
        if (audioSource.isPlaying) {
            // Pause keeps the playback position, so the next Play resumes where it stopped.
            audioSource.Pause();
            data.music = false;
        }
        else {
            audioSource.Play();
            data.music = true;
        }
    }
}
