/*
 * Builds JSON object text from log public data, optionally merged with extra string pairs, and
 * stores it in Data. Both constructors flatten the public data to a dictionary through
 * Web.SerializeParamToDict, then call InitData.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using WPFLauncher.Manager;

namespace WPFLauncher.Code
{
    public class LogRequestWithPubData
    {
        public string Data;

        public LogRequestWithPubData(LogPublicData log_pub_data)
        {
            Dictionary<string, string> dict_pub = Web.SerializeParamToDict(log_pub_data);
            InitData(dict_pub);
        }

        public LogRequestWithPubData(LogPublicData log_pub_data, Dictionary<string, string> dict_params)
        {
            // public data
            Dictionary<string, string> dict_pub = Web.SerializeParamToDict(log_pub_data);
            // append optional
            if (dict_params != null && dict_params.Count > 0)
            {
                foreach (var kv in dict_params)
                {
                    // Indexer assignment lets an extra pair overwrite a public field with the same
                    // key instead of throwing on a duplicate.
                    dict_pub[kv.Key] = kv.Value;
                }
            }
            InitData(dict_pub);
        }

        private void InitData(Dictionary<string, string> dict_pub)
        {
            Data = "{";
            // Append key1:value1,key2:value2... with each as an escaped JSON string
            foreach (var kv in dict_pub)
            {
                Data += JsonConvert.ToString(kv.Key) + ":" + JsonConvert.ToString(kv.Value) + ",";
            }
            // Drops the trailing comma. With an empty dictionary Data stays "{", so the result is
            // "{}".
            if (Data.Length > 1)
                Data = Data.Substring(0, Data.Length - 1);
            Data += "}";

        }


    }
}
