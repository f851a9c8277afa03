/*
 * Waits 2.5 seconds after the scene starts, then loads the Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{
    private float delayTime = 2.5f;

    void Start()
    {
        StartCoroutine(EnterMenu());
    }

    IEnumerator EnterMenu()
    {
        yield return new WaitForSeconds(delayTime);

        SceneManager.LoadScene("Menu");
    }
}
