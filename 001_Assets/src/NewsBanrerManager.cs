/*
 * Keeps the news and marquee lists in PlayerParams and the banner image downloads they need.
 * LoadGovernment clears and refills both lists from server data and starts one WWW download per
 * distinct picture URL of each entry still in date. IsBannerTextureDownloadDone reports when those
 * downloads finish. TryGetDownloader hands a download to callers by URL, filtering it through
 * Native the same way as when it was stored.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Client;
using TELRELIN.Data;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Logger = TELRELIN.Logger;

/// <summary>
/// for news-banner
/// </summary>
public class NewsBannerManager : MonoBehaviour 
{

    public static NewsBannerManager Instance
    {
        get
        {
            // Lives as a component on the GameMainObject singleton and is added on first access.
            return SingletonMonoBehaviour<GameMainObject>.Instance.gameObject.GetOrAddComponent<NewsBannerManager>();
        }
    }

    public bool IsLoadNewsDone{ get; private set;  }



    public bool IsBannerTextureDownloadDone
    {
        get
        {
            // False until LoadGovernment has finished. After that it is true only when every
            // non-empty URL's download is done, stopping at the first unfinished one.
            if( IsLoadNewsDone == false )
            {
                Logger.Instance.Notice(" IsBannerTextureDownloadDone ! IsLoadNewsDone ");
                return false;
            }

            bool result = true;
            foreach (KeyValuePair<string, WWW> pair in Url2BannerDownloader)
            {
                if (string.IsNullOrEmpty(pair.Key))
                {
                    continue;
                }
                if (pair.Value == null)
                {
                    result = false;
                    continue;
                }

                if (pair.Value.isDone == false)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Keyed by filtered URL. An empty URL is stored with a null downloader, so it is registered
    /// but never fetched.
    /// </summary>
    readonly IDictionary<string, WWW> Url2BannerDownloader = new SortedList<string, WWW>();

    public bool TryGetDownloader( string url, out WWW www )
    {
        url = Native.Instance.FilterUrl(url);

        return Url2BannerDownloader.TryGetValue(url,out www );
    }

    /// <summary>
    /// Loads the URL image.
    /// </summary>
    /// <param name="url">URL.</param>
    private void LoadImageURL(string url)
    {
        // Skipping known URLs avoids a duplicate-key exception and a second download when entries
        // share a picture.
        if( Url2BannerDownloader.ContainsKey(url) )
            return;

        WWW www = null;
        if (!string.IsNullOrEmpty(url))
        {
            www = new WWW(url);
            StartCoroutine(WaitLoadTextureWWW(www));
        }
        Url2BannerDownloader.Add(url, www);
    }

    private IEnumerator WaitLoadTextureWWW(WWW www)
    {
        yield return www;
    }

    public void LoadGovernment(DB_GOVERNMENT_DATA[] datas)
    {
        IsLoadNewsDone = false;
        Url2BannerDownloader.Clear();

        PlayerParams param = PlayerParams.Instance;
        param.m_GovernmentList.Clear();
        param.m_MarqueeList.Clear();
        
        foreach (var data in datas)
        {
            // for marquee
            if (data.NewsTags.Length > 0 && data.NewsTags[ 0 ].id == (int)eNewsTag.MARQUEE && !data.IsReservedId)
            {
                // Update list only when not out of date
                if (data.lEndTime > PlayerParams.ServerTime)
                {
                    param.m_MarqueeList.Add(data);
                }
            }
            else
            {
                param.m_GovernmentList.Add(data.id, data);
            }

            // load image
            if (data.IsOutOfDate(PlayerParams.ServerTime))
            {
                continue;//  out-of-date
            }

            foreach (var path in data.PicUrls())
            {
                LoadImageURL(Native.Instance.FilterUrl(path));
            }
        }
        
        IsLoadNewsDone = true;

        // Sort marquee
        if( param.m_MarqueeList.Count > 1 )
        {
            // Orders the marquee by ascending id, so ids 7, 3, 5 become 3, 5, 7.
            param.m_MarqueeList.Sort(( DB_GOVERNMENT_DATA x, DB_GOVERNMENT_DATA y )=>
            {
                return x.id.CompareTo( y.id );
            });
        }
    }

}
