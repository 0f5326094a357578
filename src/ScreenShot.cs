/*
 * Takes a screenshot in a coroutine, reads the saved file back into a Texture2D and exposes it as
 * a Sprite. Capture(string) resets the public state and starts the coroutine. Callers poll IsEnd
 * and IsSuccess, which become true together only on success.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
///     スクリーンショットの制御クラス
/// </summary>
public class ScreenShot : MonoBehaviour
{
    public bool IsEnd { get; set; }
    public bool IsSuccess { get; set; }
    public Sprite CapterSprite { get; set; }
    public string ImagePath { get; set; }
    /// <summary>
    /// スクショを保存するファイル名
    /// </summary>
    string m_FileName;

    IEnumerator Capture()
    {
        ImagePath = Path.Combine(Application.persistentDataPath, m_FileName);
        Debug.Log(ImagePath);
        // Deleting an older file first keeps the existence wait below from accepting a stale
        // image.
        File.Delete(ImagePath);

        int reTry = 10;
        Texture2D tex;
        for (;;)
        {
            ScreenCapture.CaptureScreenshot(m_FileName);

            while (true)
            {
                if (File.Exists(ImagePath) == true)
                {
                    break;
                }
                yield return null;
            }

            var imageBin = File.ReadAllBytes(ImagePath);

            // The same bytes are decoded up to five times, one frame apart.
            int loadReTry = 5;
            while (true)
            {
                tex = new Texture2D(0, 0);
                if (false == tex.LoadImage(imageBin))
                {
                    if (--loadReTry <= 0)
                    {
                        break;
                    }
                    yield return null;
                }
                else
                {
                    break;
                }
            }

            // An image narrower or shorter than 32 pixels triggers a new capture, up to ten
            // captures in all.
            if (32 <= tex.width && 32 <= tex.height)
            {
                break;
            }

            if (--reTry <= 0)
            {
                AppManager.Instance.ErrorMessage(0,
                    "size low w:" + tex.width.ToString()
                    + " h:" + tex.height.ToString(),
                    eRecoveryMode.NONE);

                // On this path the object is destroyed and IsEnd is never set.
                Destroy(this.gameObject);

                yield break;
            }

            yield return null;
        }

        CapterSprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
        IsEnd = true;
        IsSuccess = true;
    }

    /// <summary>
    /// スクリーンショットをとる
    /// </summary>
    /// <param name="filename">スクリーンショットを保存するファイル名を指定する</param>
    public void Capture(string filename)
    {
        IsEnd = false;
        IsSuccess = false;

        CapterSprite = null;
        ImagePath = null;
        m_FileName = filename;
        this.StartCoroutine(Capture());
    }
}
