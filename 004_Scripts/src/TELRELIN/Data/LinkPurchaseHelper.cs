/*
 * Holds a login id, account server id and wallet type, and serializes them to JSON with
 * Newtonsoft.
 */
using Newtonsoft.Json;
using TELRELIN.Data;
using TELRELIN.Game;
namespace TELRELIN.Data
{
    public class LinkPurchaseBuyGameInfo
    {

        public string login_id;
        public string acc_svr_id;
        public string wallet_type;

        public string ToJson()
        {
            string json = string.Empty;

            // Public fields serialize under their own names, so renaming a field changes the JSON
            // keys.
            json = JsonConvert.SerializeObject(this);
            return json;
        }


    }
}
