/*
 * Runs the loading screen. It starts loading "scene1" in the background with activation held back,
 * and fills a bar 30% from scene loading and 70% from lazy chapter-config loading. When both are
 * complete, it plays an intro animation for new players before letting the scene activate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CLoadingScene : MonoBehaviour
{
    public static CLoadingScene instance = null;

    public Image progress;
    public Animator IntroPrefab;

    private AsyncOperation sync;
    private float startTime;
    private Animator introStory;
    private bool isLoadingFinish;

    private void Start()
    {
        if (instance == null)
        {
            sync = SceneManager.LoadSceneAsync("scene1");
            // Holding activation keeps the new scene from taking over until GoToMainScene runs.
            // Unity caps sync.progress at 0.9 while activation is held.
            sync.allowSceneActivation = false;

            startTime = Time.realtimeSinceStartup;
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }
    private void Update()
    {
        float progressConfig = 1f;
        if (SystemController.instance != null)
        {
            progressConfig = SystemController.instance.configManager.ProcessLazyLoadChapters();
        }


        // The elapsed-time term covers the part that sync.progress never reaches while held. At
        // 0.9 the term reaches 1 after 3 more seconds; with no progress at all it takes 30
        // seconds.
        float progressLoadScene = Mathf.Min(1f, sync.progress + (Time.realtimeSinceStartup - startTime) / 30);
        progress.fillAmount = progressLoadScene * 0.3f + progressConfig * 0.7f;

        // The fill reaches 1 only when the scene term is also at 1.
        if (progressConfig >= 1f && progress.fillAmount >= 1f)
        {
            FinishLoading();
        }


    }

    public void FinishLoading()
    {
        // Update keeps calling this every frame once the threshold is met, so this flag makes the
        // body run only once.
        if (isLoadingFinish == true)
        {
            return;
        }
        isLoadingFinish = true;

        //play animation     
        if (introStory == null && CPlayerController.instance.PlayerData.tutorStep <= 1)
        {
            // This runs only for players at tutorial step 1 or below. Scene activation then waits
            // for the length of the animator's current state.
            introStory = Instantiate(IntroPrefab, transform.parent);
            introStory.Play("anim_story_board");

            Invoke("GoToMainScene", introStory.GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            GoToMainScene();
        }
    }

    private void GoToMainScene()
    {
        sync.allowSceneActivation = true;
    }
}
