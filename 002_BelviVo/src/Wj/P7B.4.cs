/*
 * Static async helpers that send client and device data to a remote service and read JSON results
 * back. Most calls go through P7B.VKA<T>, passing a request string and a payload. RegisterDevices
 * builds its own POST body through HelperWeb and checks the reply itself. GetClientSerials runs
 * two lookups and joins their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using Eto.Forms;
using Eto.Drawing;
using OpenTK.Graphics.ES20;
using QvWpd;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Collections;
using QvLoc;

namespace Wj
{
    internal partial class P7B
    {
        public static async Task<int> SaveClient(a7O client)
        {
            string client_json = LanraVia.HelperX.SerialiseJsonStringFull<a7O>(client);
            // The full JSON of the client is the payload; a null reply makes the method return 0
            // instead of an Id.
            a7O returned = await P7B.VKA<a7O>((string)SJ0.Q903(173180), client_json);
            if (returned != null)
            {
                return returned.Id;
            }

            return 0;
        }

        public static async Task<L76> RegisterDevices(jM deviceid, string serialno)
        {
            try
            {
                // The device ids are joined with a separator and URL-escaped, so they can sit
                // inside the formatted POST body.
                string deviceids = Uri.EscapeDataString(String.Join((string)SJ0.Q903(5458), (IEnumerable<string>)deviceid.bZ()));

                string data = String.Format((string)SJ0.Q903(173212), deviceids, P7B.zKh);

                LanraVia.HelperWeb.DownloadResult result = await LanraVia.HelperWeb.DownloadAsyncPost((string)SJ0.Q903(172824), data, (string)SJ0.Q903(172902));

                if (!result.IsOk) throw new Exception(result.ErrorMessage);
                // A reply that contains this marker text counts as an error, and the whole reply
                // becomes the exception message.
                if (result.ResultAsString.Contains((string)SJ0.Q903(172972)))
                {
                    throw new Exception(((string)result.ResultAsString));
                }

                L76[] returned = LanraVia.HelperX.DeserialiseJsonString<L76[]>((string)result.ResultAsString, false);
                // Only the first element is returned; a null or empty array yields null.
                L76 firstreturned = returned == null ? null : returned.FirstOrDefault<L76>();

                return firstreturned;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async Task<Uc> GetBySerialNo(String serialno)
        {
            Uc returned = await P7B.VKA<Uc>((string)SJ0.Q903(173296), serialno);

            return returned;
        }

        public static async Task<List<Uc>> GetClientSerials(int clientid)
        {
            Uc[] serialnos2str = await P7B.VKA<Uc[]>(VH.H9G1("OBGIsOMqL+e16uqIeHN1kp633S-VZlO3IhYgkfTcZ9XTXKPsn9PcakDAtVYj6TY8"), VH.H9G1("FUtaxrirZmpBf8cPb26D7A=="));
            l7I[] serialnos = await P7B.VKA<l7I[]>(VH.H9G1("ADCtWOKpHoikaS33JPk6sUiQecwUX6tgoELoMOsRMHc="), clientid.ToString());

            // Each l7I is matched to the Uc whose Id equals its DeviceId, and repeated DeviceIds
            // repeat the Uc. For example, DeviceIds [3,5,3] with Uc Ids [3,4] give [Uc3, Uc3].
            if (serialnos != null && serialnos2str != null) return serialnos.Join(serialnos2str, si => si.DeviceId, serial => serial.Id, (si, serial) => serial).ToList();

            return null;
        }
    }
}
