using System.IO;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace AWCS
{
    /// <summary>
    /// Calls to the report procedure server (MOD_Define.gs_SET_URL): a procedure is posted as
    /// gs_SET_URL + "/" + procName with its arguments as one JSON object, and answers JSON.
    /// </summary>
    public static class Mod_Prodc
    {
        private static readonly HttpClient client = new HttpClient();

        // 프로시저 호출 : args 의 속성을 JSON 으로 보내고 응답 본문을 돌려준다
        public static async Task<string> ExecuteHttpClient(string procName, object args)
        {
            StringBuilder json = new StringBuilder("{");
            foreach (var prop in args.GetType().GetProperties())
            {
                object value = prop.GetValue(args);
                if (json.Length > 1) json.Append(",");
                json.Append("\"").Append(prop.Name).Append("\":");
                if (value == null)
                {
                    json.Append("null");
                    continue;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    new DataContractJsonSerializer(value.GetType()).WriteObject(ms, value);
                    json.Append(Encoding.UTF8.GetString(ms.ToArray()));
                }
            }
            json.Append("}");

            using (HttpResponseMessage response = await client.PostAsync(MOD_Define.gs_SET_URL + "/" + procName, new StringContent(json.ToString(), Encoding.UTF8, "application/json")))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
