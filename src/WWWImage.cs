/*
 * Loads a sprite from a URL into the object's Image, keeping downloaded sprites in a cache shared
 * by all instances. Through the static locking field, only one instance downloads at a time.
 * SetImage records the request and starts LoadImage when the object is active; otherwise OnEnable
 * starts it. oldUrl marks the URL being loaded or last loaded, so repeat requests for it are
 * ignored until StopLoading, or OnDisable during a load, clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WWWImage : MonoBehaviour
{
    public bool IsLoading { get; private set; }
	private string oldUrl = string.Empty;//用来标示当前加载的图片
	private string newUrl = string.Empty;//需要加载的图片
	//添加一个缓存字典
	private static Dictionary<string, Sprite> spriteCache = new Dictionary<string, Sprite>();

    public void SetImage(string url)
    {  
		if (!string.IsNullOrEmpty(url) && url.CompareTo(oldUrl)!=0)
        {
			newUrl = url;

            IsLoading = true;

            // A coroutine can't be started on an inactive object, so the load is left to OnEnable
            // through newUrl.
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(LoadImage(url));
            }
        }
    }
	//从字典中获取精灵
	private static Sprite TryReadCache(string url)
	{
		if (spriteCache.ContainsKey(url))
		{
			return spriteCache[url];
		}
		return null;
	}
	//将获取到的精灵放到字典里
	private static void WriteCache(string url,Sprite sprite)
	{
		spriteCache [url] = sprite;
	}

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(newUrl) && newUrl.CompareTo(oldUrl) != 0)
		{
			StartCoroutine(LoadImage(newUrl));
		}
	}

	/// <summary>
	/// Deactivation stops a load in progress: its lock is released, and OnEnable starts it again.
	/// </summary>
	void OnDisable()
	{
		if (IsLoading)
		{
			oldUrl = string.Empty;
		}
		if (WWWImage.locking == this)
		{
			WWWImage.locking = null;
		}
	}
    
    /// <summary>
    /// 停止载入
    /// </summary>
    public void StopLoading()
    {
        IsLoading = false;
        StopAllCoroutines();
        // newUrl is kept, so the next OnEnable starts this URL again.
        oldUrl = string.Empty;

        if(WWWImage.locking != null && WWWImage.locking == this)
        {
            WWWImage.locking = null;
        }
    }

    static WWWImage locking;

    private IEnumerator LoadImage(string url)
    {
		oldUrl = url;

        // Every instance waits here while another holds the lock, even when its URL is already
        // cached.
        while(locking != null)
        {
            yield return 0;
        }

		//添加一个精灵变量,从字典里获取缓存
		Sprite mSprite = TryReadCache(url);
		//当缓存不为空时，从缓存获取图片
		if (mSprite!=null) {
			this.gameObject.GetComponent<Image> ().enabled = true;
			this.gameObject.GetComponent<Image> ().sprite = mSprite;
		} else {//只在第一次播放动画的时候会有黑块，播放多次就不会再次加载了

			locking = this; 

			WWW www = new WWW(url);
			yield return www;

			// On a failed download the Image is left as it was, IsLoading still ends false, and
			// oldUrl keeps the URL, so SetImage with that URL does nothing.
			if(www.texture != null && www.error == null && www.isDone)
			{
				Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one / 2);

				if(sprite != null)
				{
					//下载后将精灵放到字典里
					//缓存网址图片
					WriteCache(url, sprite);
				}
				//加载精灵
				this.gameObject.GetComponent<Image>().sprite = sprite;
				//显示
				this.gameObject.GetComponent<Image>().enabled = true;
			}

			locking = null; 
		}
        IsLoading = false;

	}

    void OnDestroy()
    {
        // Releasing the lock here keeps other instances from waiting in LoadImage forever.
        if (WWWImage.locking != null && WWWImage.locking == this)
        {
            WWWImage.locking = null;
        }
    }
}
