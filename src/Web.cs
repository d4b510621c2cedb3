/*
 * Sends launcher log records as JSON to the configured web server's /salog endpoints, and turns an
 * object's public properties into a string dictionary of the kind those log calls take.
 * LogLauncherOp builds its data field by hand as an escaped JSON string. It sends crash reports
 * synchronously and other types through PostAsync. Both log methods return 0 whatever happens.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using WPFLauncher.Code;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;

namespace WPFLauncher
{
    public static class Web
    {
        public static int LogUpdate(LogPublicData log_pub_data, Dictionary<string, string> dict)
        {
            var url = Singleton<ConfigManager>.Instance.Url.WebServerUrl + "/salog/update";
            var request = new LogRequestWithPubData(log_pub_data, dict);
            // The request's Data is inserted unchanged as the op_data value, so it must already be
            // JSON; the post is synchronous.
            var jsonString = "{\"op_data\":" + request.Data + "}";

            var http = new WPFLauncher.Network.Http();
            http.PostJson(url, jsonString);

            return 0;
        }

        public static int LogLauncherOp(string log_type, Dictionary<string, string> dict)
        {
            var url = Singleton<ConfigManager>.Instance.Url.WebServerUrl + "/salog";
            // data starts as a placeholder string. After serializing, its __jsonData__ token is
            // replaced by the fragment built below, so data ends up as a JSON string holding an
            // object.
            var request = new LogLauncherGameEntity() { type = log_type, data = "{__jsonData__}" };

            //把data填入request
            var jsonString = JsonConvert.SerializeObject(request);

            var curr_content_json = String.Empty;
            foreach (var pair in dict)
            {
                // A value that starts with { and ends with } is inserted without quotes, as a
                // nested object. No key, and no such value, is escaped.
                if (pair.Value != null &&
                    pair.Value.StartsWith("{") &&
                    pair.Value.EndsWith("}"))
                {
                    curr_content_json +=
                        "\\\"" +
                        pair.Key +
                        "\\\":" +
                        pair.Value +
                        ",";
                    continue;
                }

                // A null value is written as an empty string.
                if (pair.Value == null)
                {
                    curr_content_json +=
                        "\\\"" +
                        pair.Key +
                        "\\\":\\\"\\\",";
                    continue;
                }

                // The value is escaped as a JSON string, then once more for the data string.
                string value = JsonConvert.ToString(JsonConvert.ToString(pair.Value));
                // Example with key a and value x: the first ToString gives x in quotes, and the
                // second escapes those quotes. Trimming the outer pair leaves \"a\":\"x\", so the
                // final field reads "data":"{\"a\":\"x\"}".
                curr_content_json +=
                    "\\\"" +
                    pair.Key +
                    "\\\":" + value.Substring(1, value.Length - 2) +
                    ",";
            }

            // Drops the trailing comma. This if governs only the next statement, and an empty
            // dictionary leaves data as "{}".
            if (curr_content_json.Length > 0)

            curr_content_json = curr_content_json.Substring(0, curr_content_json.Length - 1);

            jsonString = jsonString.Replace("__jsonData__", curr_content_json);

            //20150910 crash时的log要立刻发送
            if (log_type == "crash_report")
            {
                var http = new WPFLauncher.Network.Http();
                http.PostJson(url, jsonString);
            }
            else
            {
                WPFLauncher.Network.Http.PostAsync(url, jsonString, null);
            }

            return 0;
        }

        public static Dictionary<string,string> SerializeParamToDict(object request)
        {
            var arr = new Dictionary<string,string>();

            try{
            // Each public property becomes one entry: null stays null, an enum becomes its number,
            // and anything else becomes its ToString. Any exception is logged and the whole result
            // is null, not a partial dictionary.
            foreach(var prop in request.GetType().GetProperties())
            {
                var prop_name = prop.Name;
                var prop_obj = prop.GetValue(request, null);

                if (prop_obj == null)
                {
                    arr.Add(prop_name, null);
                    continue;
                }

                if (prop_obj is Enum)
                {
                    arr.Add(prop_name, ((int)prop_obj).ToString());
                    continue;
                }

                arr.Add(prop_name, prop_obj.ToString());
            }
            }
            catch(Exception e)
            {
                Logger.Default.Debug(e, "SerializeParam Failed");
                return null;
            }

            return arr;
        }
    }//end: class Web
}//end: namespace
