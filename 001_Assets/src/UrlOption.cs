/*
 * Holds one ServerEnvironment choice for each kind of URL the client uses, set in the Unity
 * inspector, and turns each choice into a URL string through the static _URL_ helpers, passing
 * itself as the _URL_ParamProvider. GetValue answers _URL_InjectPatam requests with the client
 * platform name, the version code or the current time ticks. Because the component also runs in
 * edit mode, Update works as an inspector tool: ticking one of the SetAllTo flags overwrites every
 * environment field at once and then clears that flag.
 */
using System;

using TELRELIN;
using TELRELIN.Client;
using TELRELIN.GameData;
using TELRELIN.Game;
using UnityEngine;

/// <summary>
/// Url option.
/// </summary>
[ExecuteInEditMode]
public class UrlOption : SingletonMonoBehaviour<UrlOption>,_URL_ParamProvider
{
    public ServerEnvironment Official;

    public ServerEnvironment BugReport;

    /// <summary>
    /// The eula.
    /// </summary>
    public ServerEnvironment Eula;

    /// <summary>
    /// The service end message.
    /// </summary>
    public ServerEnvironment ServiceEndMessage;

    /// <summary>
    /// The connection.
    /// </summary>
    public ServerEnvironment Connection;

    /// <summary>
    /// The file download.
    /// </summary>
    public ServerEnvironment SettingBase;

    /// <summary>
    /// The patch manifest.
    /// </summary>
    public ServerEnvironment PatchManifest;
        
    /// <summary>
    /// The patch base place
    /// </summary>
    public ServerEnvironment PatchBase;

    /// <summary>
    /// The OPENING_MOVIE
    /// </summary>
    public ServerEnvironment OpeningMovie;
    /// <summary>
    /// URL 退款相關
    /// </summary>
    public ServerEnvironment RequestRefund;

    /// <summary>
    /// Inspector toggles read by Update. Each frame only the first true flag, in the order declared
    /// here, is applied and reset. Any later true flag stays set and is applied on a following
    /// frame. So if SetAllToDevelop and SetAllToProduct are both ticked, the fields become Develop
    /// and then Product one frame later.
    /// </summary>
    public bool SetAllToNone;
    public bool SetAllToDevelop;
    public bool SetAllToDevelop2;
    public bool SetAllToStaging;
    public bool SetAllToPromotion;
    public bool SetAllToProduct;


    /// <summary>
    /// Write-only bulk setter that copies one environment into all ten per-URL fields. A new URL
    /// field must also be added here, or the SetAllTo toggles will leave it unchanged.
    /// </summary>
    public ServerEnvironment All
    {
        set
        {
            Official = value;
            BugReport = value;
            Eula = value;
            ServiceEndMessage = value;
            Connection = value;
            SettingBase = value;
            PatchManifest = value;
            PatchBase = value;
            OpeningMovie = value;
            RequestRefund = value;
        }
    }

    public string OfficialUrl
    {
        // Each getter passes this component, its own environment field and the matching
        // _URL_Function to _URL_.
        get { return _URL_.First(this, Official, _URL_Function.Official); }
    }

    public string BugReportUrl
    {
        get { return _URL_.First(this, BugReport, _URL_Function.BugReport); }
    }

    /// <summary>
    /// Gets the eula URL.
    /// </summary>
    /// <value>The eula URL.</value>
    public string EulaUrl
    {
        get { return _URL_.First(this, Eula, _URL_Function.Eula); }
    }

    /// <summary>
    /// Gets the service end message URL.
    /// </summary>
    /// <value>The service end message URL.</value>
    public string ServiceEndMessageUrl
    {
        // ServiceEndMessageUrl and RequestRefundUrl call FirstOrDefault, while every other getter
        // here calls First.
        get { return _URL_.FirstOrDefault(this, ServiceEndMessage, _URL_Function.ServiceEndMessage); }
    }


    /// <summary>
    /// Gets the connection URL.
    /// </summary>
    /// <value>The connection URL.</value>
    public string ConnectionUrl
    {
        get { return _URL_.First(this, Connection, _URL_Function.Connection); }
    }

    /// <summary>
    /// Gets the file download URL.
    /// </summary>
    /// <value>The file download URL.</value>
    public string SettingBaseUrl
    {
        get { return _URL_.First(this, SettingBase, _URL_Function.SettingBase); }
    }

    /// <summary>
    /// Gets the patch manifest URL.
    /// </summary>
    /// <value>The patch manifest URL.</value>
    public string PatchManifestUrl
    {
        get { return _URL_.First(this, PatchManifest, _URL_Function.PatchManifest); }
    }

    /// <summary>
    /// update resource url
    /// </summary>
    public string PatchBaseUrl
    {
        get { return _URL_.First(this, PatchBase, _URL_Function.PatchBase); }
    }
    /// <summary>
    /// 開場動畫服務器
    /// </summary>
    public string OpeningMovieUrl
    {
        get { return _URL_.First(this, OpeningMovie, _URL_Function.OpeningMovie); }
    }
    /// <summary>
    /// URL 退款相關
    /// </summary>
    public string RequestRefundUrl
    {
        get { return _URL_.FirstOrDefault(this, RequestRefund, _URL_Function.RequestRefund); }
    }

    /// <summary>
    /// Because of ExecuteInEditMode, this also runs in the editor, so the toggles take effect
    /// without entering play mode.
    /// </summary>
    private void Update()
    {
        if( SetAllToNone )
        {
            SetAllToNone = false;

            All = ServerEnvironment.None;
        }
        else if( SetAllToDevelop )
        {
            SetAllToDevelop = false;

            All = ServerEnvironment.Develop;
        }
        else if( SetAllToDevelop2 )
        {
            SetAllToDevelop2 = false;

            All = ServerEnvironment.Develop2;
        }
        else if( SetAllToStaging )
        {
            SetAllToStaging = false;

            All = ServerEnvironment.Staging;
        }
        else if( SetAllToPromotion )
        {
            SetAllToPromotion = false;

            All = ServerEnvironment.Promotion;
        }
        else if( SetAllToProduct )
        {
            SetAllToProduct = false;

            All = ServerEnvironment.Product;
        }
    }

    /// <summary>
    /// Supplies the value for each injectable parameter. None yields null, and any value not listed
    /// throws NotSupportedException.
    /// </summary>
    public object GetValue(_URL_InjectPatam param)
    {
        switch(param)
        {
            case _URL_InjectPatam.ClientPlatform:
                return PlatformToBuildTarget( Application.platform );
            case _URL_InjectPatam.ClientVersion:
                // Reads the version code from the VersionInfoPlugin singleton, so that instance
                // must exist when this parameter is requested.
                return VersionInfoPlugin.Instance.VersionCode;
            case _URL_InjectPatam.TimeTicks:
                // Uses local DateTime.Now, so every request gets a fresh tick count.
                return System.DateTime.Now.Ticks;
            case _URL_InjectPatam.None:
                return null;
            default:
                throw new NotSupportedException("Not support for "+param);
        }
    }

    /// <summary>
    /// Maps a runtime platform to a build-target style name. The editor and the player on the same
    /// desktop OS share one name, so WindowsEditor and WindowsPlayer both give "StandaloneWindows".
    /// Any platform not listed throws PlatformNotSupportedException, which a ClientPlatform request
    /// in GetValue passes on.
    /// </summary>
    public string PlatformToBuildTarget( RuntimePlatform platform )
    {
        switch( platform )
        {
        case RuntimePlatform.Android:
            return "Android";
        case RuntimePlatform.IPhonePlayer:
            return "iOS";
        case RuntimePlatform.WebGLPlayer:
            return "WebGL";
        case RuntimePlatform.WindowsPlayer:
        case RuntimePlatform.WindowsEditor:
            return "StandaloneWindows";
        case RuntimePlatform.OSXPlayer:
        case RuntimePlatform.OSXEditor:
            return "StandaloneOSX";
        case RuntimePlatform.LinuxPlayer:
        case RuntimePlatform.LinuxEditor:
            return "StandaloneLinux64";
        default:
            throw new System.PlatformNotSupportedException();
        }
    }
}
