/*
 * A Unity test screen that drives the LinkSystem, LinkAuth and LinkPurchase APIs from IMGUI
 * buttons. Start initializes LinkSystem and turns on debug logging. OnGUI draws an auth column and
 * a purchase column, and each button calls a private method that issues one request. Each request
 * callback formats its result and passes it to LinkLog. LinkLog puts the message in front of the
 * on-screen log text and also sends it to LinkSystem.Log, so the newest message shows at the top.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForTestLinkSDK : MonoBehaviour
{
    // 解像度
    Vector2 screenSize = new Vector2(900, 1600);

    // ログ
    private string log = string.Empty;

    // 選択商品を決めるダミー値
    private string itemId1 = "link0001g";
    /// <summary>
    /// These two ids are the purchase targets and also the keys CreateGameInfo matches to pick a cp
    /// value.
    /// </summary>
    private string itemId2 = "link0002g";

    /// <summary>
    /// Only the third argument to Initialize is non-null here.
    /// </summary>
    void Start()
    {
        // 初期化
        LinkSystem.Initialize(null, null, "魔法石", null);
        // デバッグログ出力ON
        LinkSystem.SetDebugEnabled(true);
    }

    /// <summary>
    /// The layout is written for a 900x1600 reference and scaled per axis around the top-left
    /// corner. For example, a 1080x1920 screen gives a factor of 1.2 on both axes.
    /// </summary>
    void OnGUI()
    {
        // UIサイズ指定
        GUIUtility.ScaleAroundPivot(
            new Vector2(
                Screen.width / screenSize.x,
                Screen.height / screenSize.y),
            Vector2.zero);

        // Buttons are 420x100 with 20-unit gaps, so each row sits 120 units below the one before.
        // The left column starts at x 20 and the right column at 20 + 420 + 20 = 460.
        int btn_x = 20;
        int btn_y = 20;
        int padding = 20;
        int item_width = 420;
        int item_height = 100;
        int dy = item_height + padding;

        // ボタンのスタイル指定変更
        GUIStyle style = new GUIStyle(GUI.skin.button);
        // The style is copied from the skin every frame, so changing its font size and alignment
        // leaves GUI.skin.button itself unchanged.
        style.fontSize = 32;
        style.alignment = TextAnchor.MiddleLeft;

        // GUI.Button returns true only in the frame the click happens, so each click issues one
        // request.
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Request LinkAuthToken",
            style))
        {
            RequestLinkAuthToken();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Backup Link Account",
            style))
        {
            BackupLinkAccount();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Restore Link Account",
            style))
        {
            RestoreLinkAccount();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Check registered email",
            style))
        {
            IsEmailRegistered();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Delete LAT Client",
            style))
        {
            deleteLATClient();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Delete LAT Client & Server",
            style))
        {
            deleteLATClientAndServer();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Application.Quit()",
            style))
        {
            // The return skips drawing the remaining controls in the frame where quitting was
            // requested.
            Application.Quit();
            return;
        }

        // ------------------------------------

        btn_x = btn_x + item_width + padding;
        // Go back to the top for the second column.
        btn_y = 20;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:Initialize",
            style))
        {
            PurchaseInitialize();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:CheckSetting",
            style))
        {
            PurchaseCheckSetting();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:CheckAge",
            style))
        {
            PurchaseCheckAge();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:InputAge",
            style))
        {
            PurchaseInputAge();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:BuyItem1",
            style))
        {
            PurchaseItem(itemId1);
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:BuyItem2",
            style))
        {
            PurchaseItem(itemId2);
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Purchase:Restore",
            style))
        {
            RestoreItem();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Fetch Items",
            style))
        {
            fetchItems();
        }

        btn_y += dy;
        if (GUI.Button(new Rect(btn_x, btn_y, item_width, item_height),
            "Force Consume Items",
            style))
        {
            forceConsumeItem();
        }

        // After the nine right-column buttons, btn_y is 20 + 9 × 120 = 1100. The 500-tall log area
        // therefore ends at 1600, exactly the reference height.
        btn_y += dy;
        // Top-left alignment keeps the newest messages, which are at the start of the string,
        // visible at the top of the area.
        style.alignment = TextAnchor.UpperLeft;
        GUI.TextArea(new Rect(20, btn_y, 860, 500), log, style);

        // 現在のマトリクスをリセットする
        GUI.matrix = Matrix4x4.identity;
    }

    private void RequestLinkAuthToken()
    {
        // The string argument is the token on success and the error details otherwise.
        LinkAuth.RequestLinkAuthToken(
            (LinkErrorHandle.ResultCode resultCode, string linkAuthTokenOrErrorDetails) =>
            {
                if (resultCode == LinkErrorHandle.ResultCode.SUCCESS)
                {
                    LinkLog("SUCCEEDED. LinkAuthToken = " + linkAuthTokenOrErrorDetails);
                }
                else
                {
                    LinkLog("FAILED. Error = " + linkAuthTokenOrErrorDetails);
                }
            });
    }

    //----------------
    //アカウント連携系

    /// <summary>
    /// アカウント連携
    /// </summary>
    private void BackupLinkAccount()
    {
        // No callback is passed, so a backup never logs anything here.
        LinkAuth.BackupLinkAccount();
    }

    /// <summary>
    /// アカウント連携 - ダウンロード
    /// </summary>
    private void RestoreLinkAccount()
    {
        // Unlike RequestLinkAuthToken, a failure here logs the result code, not the string
        // argument.
        LinkAuth.RestoreLinkAccount(
            (LinkErrorHandle.ResultCode resultCode, string linkAuthToken) =>
            {
                if (resultCode == LinkErrorHandle.ResultCode.SUCCESS)
                {
                    LinkLog("SUCCESSED. LinkAuthToken = " + linkAuthToken);
                }
                else
                {
                    LinkLog("FAILED. Error = " + resultCode);
                }
            });
    }

    /// <summary>
    /// アカウント連携 - 登録メールアドレスチェック
    /// </summary>
    private void IsEmailRegistered()
    {
        LinkAuth.IsEmailRegistered(
            (LinkErrorHandle.ResultCode resultCode, bool isRegistered, string email) =>
            {
                if (resultCode == LinkErrorHandle.ResultCode.SUCCESS)
                {
                    // The email is read only when the address is registered.
                    if (isRegistered)
                    {
                        LinkLog("REGISTERED. email = " + email.ToString());
                    }
                    else
                    {
                        LinkLog("NOT REGISTERED.");
                    }
                }
                else
                {
                    LinkLog("FAILED. Error = " + resultCode);
                }
            });
    }

    //-----
    //課金系

    /*
     * 課金初期化
     * 
     * 各課金系処理の前段階として必ずこちらを実行します
     * 初期化後にPurchase:CheckSetting・Purchase:CheckAge・Purchase:InputAgeを実行することで課金関連処理が完了します
     */
    private void PurchaseInitialize()
    {
        LinkPurchase.PurchaseInitialize((LinkErrorHandle.ResultCode result) =>
            {
                if (result == LinkErrorHandle.ResultCode.SUCCESS)
                {
                    LinkLog("purchase initialized success.");
                }
                else
                {
                    LinkLog("purchase initialized error: " + result);
                }
            });
    }

    /// <summary>
    /// 起動時の課金制限チェック
    /// </summary>
    private void PurchaseCheckSetting()
    {
        LinkPurchase.CheckSettingAvailable((LinkErrorHandle.ResultCode result) =>
        {
            // Only AVAILABLE counts as success here, not SUCCESS, and the same holds in
            // PurchaseCheckAge.
            if (result == LinkErrorHandle.ResultCode.AVAILABLE)
            {
                LinkLog("SUCCESSED.");
            }
            else
            {
                LinkLog("FAILED. Result = " + result);
            }
        });
    }

    /// <summary>
    /// 起動時の年齢チェック
    /// </summary>
    private void PurchaseCheckAge()
    {
        LinkPurchase.CheckAgeAvailable((LinkErrorHandle.ResultCode result) =>
        {
            if (result == LinkErrorHandle.ResultCode.AVAILABLE)
            {
                LinkLog("SUCCESSED!");
            }
            else
            {
                LinkLog("FAILED. Result = " + result);
            }
        });
    }

    /// <summary>
    /// 起動時の年齢入力 
    /// </summary>
    private void PurchaseInputAge()
    {
        LinkPurchase.InputAge((LinkErrorHandle.ResultCode result) =>
        {
            // REGISTERED is the success case for age input. Any other code is logged as it is.
            if (result == LinkErrorHandle.ResultCode.REGISTERED)
            {
                LinkLog("REGISTERED");
            }
            else
            {
                LinkLog("InputAge " + result);
            }
        });
    }

    /// <summary>
    /// 商品購入
    /// </summary>
    /// <param name="itemId"></param>
    private void PurchaseItem(string itemId)
    {
        // The gameInfo built from the item id goes with the purchase. The callback logs the result
        // and the gameInfo it receives.
        LinkPurchase.BuyProduct(itemId, CreateGameInfo(itemId), 
            (string productId, string gameInfo, LinkErrorHandle.ResultCode result) =>
            {
                LinkLog("result =" + result + ", gameInfo =" + gameInfo);
            });
    }

    /// <summary>
    /// アイテム情報作成
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private string CreateGameInfo(string itemId)
    {
        // cp is 100 for the first item, 200 for the second and 0 for any other id. world is random
        // from 1 to 9, because int Random.Range excludes its upper bound. Doubled braces in the
        // format string produce literal braces, so the second item with world 4 gives {"cp":200,
        // "world":4}.
        int cp = 0;
        if (itemId.Equals(itemId1))
        {
            cp = 100;
        }
        else if (itemId.Equals(itemId2))
        {
            cp = 200;
        }
        int world = Random.Range(1, 10);
        return string.Format("{{\"cp\":{0}, \"world\":{1}}}", cp, world);
    }

    /// <summary>
    /// 購入履歴リストア
    /// </summary>
    private void RestoreItem()
    {
        // リストア実行
        LinkPurchase.RestoreProducts(
            (LinkErrorHandle.ResultCode result, string detail,
            string[] restoreSucceededPurchases, string[] restoreFailedPurchase) =>
                {
                    // アクティビティーインジケーター非表示
                    Handheld.StopActivityIndicator();

                    // Text is added only for non-empty lists. With RESTORE_FINISHED and both lists
                    // null or empty, an empty message is logged.
                    string messages = string.Empty;

                    if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
                    {
                        if (restoreSucceededPurchases != null && restoreSucceededPurchases.Length > 0)
                        {
                            messages += "SUCCEEDED\n";
                            messages += "restoreSucceededPurchases\n";
                            for (int i = 0; i < restoreSucceededPurchases.Length; i++)
                            {
                                messages += restoreSucceededPurchases[i] + "\n";
                            }
                        }

                        if (restoreFailedPurchase != null && restoreFailedPurchase.Length > 0)
                        {
                            messages += "restoreFailedPurchase\n";
                            for (int i = 0; i < restoreFailedPurchase.Length; i++)
                            {
                                messages += restoreFailedPurchase[i] + "\n";
                            }
                        }
                    }
                    else
                    {
                        messages = "FAILED. Error = " + result;
                    }

                    LinkLog(messages);
                });

        // アクティビティーインジケーター表示
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        // The indicator starts after the request is issued, and the callback stops it before
        // building any message.
        Handheld.StartActivityIndicator();
    }

    /// <summary>
    /// LinkAuth の Delete LAT Client & Server 
    /// サーバー上のデータを削除
    /// </summary>
    private void deleteLATClientAndServer()
    {
        // No callback is passed, so neither deletion here nor the clear below logs a result.
        LinkAuth.DeleteLinkAccount();
    }

    /// <summary>
    /// ローカルに保存されたデータアクセストークンのクリア
    /// </summary>
    private void deleteLATClient()
    {
        LinkAuth.ClearLinkAuthToken();
    }

    private void forceConsumeItem()
    {
        // This callback gets the result as a string rather than a ResultCode.
        LinkPurchase.ForceConsume(
            (string productId, string result) =>
            {
                LinkLog("result = " + result + ", productId = " + productId);
            });
    }

    private void fetchItems()
    {
        // Requests product details for both test items.
        List<string> skus = new List<string>() {
            itemId1,
            itemId2
        };

        LinkPurchase.FetchProducts(
            skus,
            (LinkErrorHandle.ResultCode result, List<ProductInfo> products) =>
            {
                // The result code is not checked. Each returned product's id and price is logged.
                foreach (ProductInfo info in products)
                {
                    LinkLog("ProductId = " + info.productId + ", Price = " + info.price);
                }
            });
    }


    /// <summary>
    /// Logger
    /// </summary>
    /// <param name="message"></param>
    private void LinkLog(string message)
    {
        // Putting the new message first keeps the newest entry at the top of the log area.
        log = message + "\n" + log;
        LinkSystem.Log(message);
    }
}
