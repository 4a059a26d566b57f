using UnityEngine;
using System.Collections;
using Facebook;

namespace Assets.Scripts
{
    /// <summary>
    /// Facebook login, the player's name for the Facebook screen, and the game over screenshot post.
    /// </summary>
    public class FaceScript
    {
        /// <summary>
        /// Empty until the Graph API has answered with the logged-in user's name.
        /// </summary>
        public string fbname = string.Empty;

        public void Load()
        {
            FB.Init();
        }

        public void CallFBLogin()
        {
            // Publishing is asked for at login, so Share can post the screenshot.
            FB.Login("publish_actions", null);
        }

        public void CallFBLogout()
        {
            FB.Logout();
            fbname = string.Empty;
        }

        public void GetName()
        {
            FB.API("me?fields=name", HttpMethod.GET, NameCallback);
        }

        void NameCallback(FBResult result)
        {
            if (result.Error != null) return;
            // The answer is {"name":"..."}; the name is the text between the quotes after the key.
            int start = result.Text.IndexOf("\"name\":\"") + 8;
            fbname = result.Text.Substring(start, result.Text.IndexOf('"', start) - start);
        }

        /// <summary>
        /// Waits for the frame to be drawn, then posts the whole screen with the score and level.
        /// </summary>
        public IEnumerator TakeScreenshot(int score, int level)
        {
            yield return new WaitForEndOfFrame();

            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            byte[] screenshot = tex.EncodeToPNG();

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
            wwwForm.AddField("message", "I scored " + score + " points and reached level " + level + "!");
            FB.API("me/photos", HttpMethod.POST, null, wwwForm);
        }
    }
}
