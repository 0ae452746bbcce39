/*
 * Runs a faded scene change as one coroutine started in Start. It fades FadeTarget in, stops and
 * then destroys any VideoPlayer, and asks the framework scene controller to load the scene named
 * in the static SceneToLoad, which must be set first. Once that load is done it unloads its own
 * scene while surviving it, waits for global illumination to converge, fades out and destroys
 * itself. The fixed pauses use realtime waits, so Time.timeScale does not lengthen them.
 */
using System.Collections;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Framework;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class SceneLoaderComponent : MonoBehaviour
{
    [TitleGroup("Parameters")]
    public float FadeTime = 1.2f;
    public static string SceneToLoad;

    [TitleGroup("References")]
    public CanvasGroup FadeTarget;

    // Private
    private float m_fadeAmount;

    // Unity Methods
    private void Start()
    {
        StartCoroutine(LoadSceneCoroutine());
    }
    private void Update()
    {

    }

    // Custom Methods
    private IEnumerator LoadSceneCoroutine()
    {
        m_fadeAmount = 0f;
        while(m_fadeAmount < 1f)
        {
            m_fadeAmount = Unit.ProgressClamped(FadeTime, Time.deltaTime, m_fadeAmount);
            float smoothAmount = Unit.Smooth(m_fadeAmount);
            // Alpha follows the smoothed value, while m_fadeAmount keeps the linear progress
            // toward 1.
            FadeTarget.alpha = smoothAmount;
            yield return null;
        }

        yield return null;

        // Only the first VideoPlayer found is stopped and later destroyed.
        VideoPlayer video = FindObjectOfType<VideoPlayer>();
        if(video != null)
        {
            video.Stop();
        }

        yield return new WaitForSecondsRealtime(0.5f);

        if(video != null)
        {
            Destroy(video.gameObject);
        }

        yield return new WaitForSecondsRealtime(0.5f);

        AsyncOperation async = Framework.SceneController.ChangeScene(SceneToLoad);
        while(!async.isDone)
        {
            yield return null;
        }

        // The scene is read before DontDestroyOnLoad, which moves the object into the persistent
        // scene, so this still names the loader's original scene.
        Scene myScene = gameObject.scene;
        // Keeps this object, and so the running coroutine, alive while its own scene is unloaded
        // on the next line.
        DontDestroyOnLoad(gameObject);
        SceneManager.UnloadSceneAsync(myScene);

        yield return new WaitForSecondsRealtime(0.5f);

        // Keeps the screen covered until DynamicGI reports convergence, so lighting in the new
        // scene has settled before it is revealed.
        while(!DynamicGI.isConverged)
        {
            yield return null;
        }

        // Mirrors the fade-in with a negative delta, bringing m_fadeAmount back to 0 before the
        // loader destroys itself.
        while(m_fadeAmount > 0f)
        {
            m_fadeAmount = Unit.ProgressClamped(FadeTime, -Time.deltaTime, m_fadeAmount);
            float smoothAmount = Unit.Smooth(m_fadeAmount);
            FadeTarget.alpha = smoothAmount;
            yield return null;
        }
        Destroy(gameObject);

        yield return null;
    }
}
