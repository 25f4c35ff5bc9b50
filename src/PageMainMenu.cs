/*
 * Drives the main menu: on start it gives the boy and girl play buttons random avatar icons and
 * starts the menu music. Both play buttons share one click handler, which starts a game whose
 * gender matches the clicked button. Handlers are attached in OnEnable and detached in OnDisable,
 * so the page never holds doubled subscriptions. The leaderboard action asks Google Play Games for
 * an intent and launches it through a proxy activity.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using SA.Android.GMS.Games;
using SA.Android.App;
using SA.Android.Content;
using SA.Foundation.Templates;

public class PageMainMenu : MonoBehaviour {

    public UIButton buttonPlayBoy;
    public UIButton buttonPlayGirl;

    static float ANIMATION_TIME_SLIDE_IN = 0.3f;
    static float ANIMATION_TIME_SLIDE_OUT = 0.3f;
    static float ANIMATION_TIME_SHOW = 0.5f;
    static float ANIMATION_BUTTON_SIZE = 0.5f;

    public UnityEngine.UI.Button buttonLeaderboard;

    // Use this for initialization
    void Start () {
        Refresh();
        MusicManager.getInstance().PlayMusicMenu();
    }

    void OnEnable() {
        buttonPlayBoy.OnClick += ClickedPlay;
        buttonPlayGirl.OnClick += ClickedPlay;
    }

    void OnDisable() {
        buttonPlayBoy.OnClick -= ClickedPlay;
        buttonPlayGirl.OnClick -= ClickedPlay;
    }

    private void Refresh() {
        // The integer Random.Range excludes its upper bound, so the sprite suffix is 1, 2 or 3.
        buttonPlayBoy.spriteIcon.SetSprite("Boy Me "+Random.Range(1,4));
        buttonPlayGirl.spriteIcon.SetSprite("Girl Me "+Random.Range(1,4));
    }

    /// <summary>
    /// Any button other than buttonPlayBoy starts a GIRL game, so the girl button needs no explicit
    /// check.
    /// </summary>
    public void ClickedPlay(UIButton button) {
        if (button == buttonPlayBoy) {
            GameManager.getInstance().StartGame(Gender.BOY);
        } else {
            GameManager.getInstance().StartGame(Gender.GIRL);
        }
    }

    public void ClickedRate() {
        AppManager.getInstance().OpenGooglePlayPage();
    }
    
    public void ClickedGameCenter() {
        AN_LeaderboardsClient client = AN_Games.GetLeaderboardsClient();
        client.GetAllLeaderboardsIntent((SA.Android.GMS.Games.AN_IntentResult result) => {
            if (result.IsSucceeded) {
                AN_Intent resultIntent = result.Intent;
                AN_ProxyActivity proxy = new AN_ProxyActivity();
                // The proxy activity exists only to host the leaderboard screen, so it is finished
                // once that screen returns a result.
                proxy.StartActivityForResult(resultIntent, (SA.Android.App.AN_ActivityResult intentResult) => {
                    proxy.Finish();
                });
            } else {
                Debug.Log("Failed to Get leaderboards Intent " + result.Error.FullMessage);
            }
        });
    }
}
