/*
 * Holds the game's sound effects and plays each on request. A combo counter picks which combo clip
 * plays. Switch mutes or unmutes every child AudioSource together and keeps the shared sound flag
 * in sceneControl.data in step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioPlay : MonoBehaviour {
    public AudioSource button;

    public AudioSource comboUp;
    public AudioSource boom;
    public AudioSource freeze;
    public AudioSource gameOver;
    public AudioSource allClear;
    public AudioSource skill;
    public AudioSource next;

    public AudioSource edge;
    public AudioSource score;
    public AudioSource coin;
    public AudioSource clock;
    public AudioSource newRecord;
    public AudioSource blackhole;

    public AudioClip[] combo;
    private int comboNum;

    public SceneControl sceneControl;

    public void PlayButton() {
        // The button click is skipped while the combo-up sound is still playing, so the two do not
        // overlap.
        if (comboUp != null && comboUp.isPlaying)
            return;
        button.Play();
    }

    public void PlayComboUp() {
        comboUp.Play();
    }

    public void PlayBoom() {
        boom.Play();
    }

    public void PlayFreeze() {
        freeze.Play();
    }

    public void PlayGameOver() {
        gameOver.Play();
    }

    public void PlayAllClear() {
        allClear.Play();
    }

    public void PlaySkill() {
        skill.Play();
    }

    public void PlayNext() {
        next.Play();
    }

    public void PlayCombo() {
        // The combo sound reuses the edge source, swapping in the clip at the current combo index.
        edge.clip = combo[comboNum];
        edge.Play();
    }

    public void PlayScore() {
        score.Play();
    }

    public void PlayCoin() {
        coin.Play();
    }

    public void PlayClock() {
        clock.Play();
    }

    public void PlayNewRecord() {
        newRecord.Play();
    }

    public void PlayBlackhole() {
        blackhole.Play();
    }
    
    public void AddComboNum() {
        // The index stops at the last clip, so long combos keep replaying the highest one.
        if (comboNum < combo.Length - 1) {
            comboNum++;
        }
    }

    public void ResetComboNum() {
        comboNum = 0;
    }

    public void Switch() {
        AudioSource[] sources = transform.GetComponentsInChildren<AudioSource>();
        // The stored sound flag, not the sources' current mute state, decides which way to toggle,
        // so it should match the sources' actual state.
        if (sceneControl.data.sound) {
            for (int i = 0; i < sources.Length; i++) {
                sources[i].mute = true;
            }
            sceneControl.data.sound = false;
        }
        else {
            for (int i = 0; i < sources.Length; i++) {
                sources[i].mute = false;
            }
            sceneControl.data.sound = true;
        }
    }
}
