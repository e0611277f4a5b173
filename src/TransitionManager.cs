/*
 * Plays a fade-in animation, waits animationLength seconds, then either loads a scene by name or
 * calls one of its own methods by name, which is how Quit reaches QuitGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionManager : MonoBehaviour
{
    public Animator animator;

    public float animationLength = 0.75f;

    /// <summary>
    /// Set in Awake, so the instance awakened last is the one used.
    /// </summary>
    public static TransitionManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void LoadScene(string scene)
    {
        StartCoroutine(FadeIn(scene));
    }
    public void Quit()
    {
        StartCoroutine(FadeIn("QuitGame",true));
    }

    IEnumerator FadeIn(string SceneOrFunction, bool isFunction)
    {
        animator.SetTrigger("Fade In");
        yield return new WaitForSeconds(animationLength);

        if(!isFunction)
        {
            SceneManager.LoadScene(SceneOrFunction);
        }
        else
        {
            // Invoke looks the method up by name on this component, so the string in Quit must
            // match QuitGame.
            Invoke(SceneOrFunction, 0);
        }
    }

    IEnumerator FadeIn(string Scene)
    {
        animator.SetTrigger("Fade In");
        yield return new WaitForSeconds(animationLength);
        SceneManager.LoadScene(Scene);
    }


    void QuitGame()
    {
        Application.Quit();
        Debug.Log("Quitting Game...");
    }
}
