/*
 * Turns a gift-code verification reply into a GiftCodeResponse, acts on it, and broadcasts it as
 * "gift_code_completed", which GiftCodeDialog listens for. The success callback reads the JSON
 * "code" field as a status, credits any diamonds through AddCoinsAnimate, reports the outcome, and
 * toasts the server message on failure. The error callback builds an Unknown response with a
 * network message. Both methods end by dispatching the event, which lets a waiting dialog stop
 * loading.
 */
using System;
using DG.Tweening;

public class GiftCodeManager : MonoSingleton<GiftCodeManager>
{
    private void OnGiftCodeVerificationCallback(string value)
    {
        GiftCodeResponse response = new GiftCodeResponse();

        try
        {
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(value);
            // Codes 201 and 303 both map to Invalid. Any unlisted code maps to Unknown but still
            // carries the server message.
            switch (json["code"].AsInt)
            {
                case 0:
                    response.status = GiftCodeResponse.Status.Ok;
                    // A missing diamond value yields 0, and only a positive count is credited
                    // below.
                    if (json["data"]["params"]["diamond"] != null)
                    {
                        response.diamond = json["data"]["params"]["diamond"].AsInt;
                    }
                    else
                    {
                        response.diamond = 0;
                    }
                    break;
                case 101:
                    response.status = GiftCodeResponse.Status.NoCode;
                    response.message = json["msg"].Value;
                    break;
                case 201:
                    response.status = GiftCodeResponse.Status.Invalid;
                    response.message = json["msg"].Value;
                    break;
                case 301:
                    response.status = GiftCodeResponse.Status.Failed;
                    response.message = json["msg"].Value;
                    break;
                case 302:
                    response.status = GiftCodeResponse.Status.Expired;
                    response.message = json["msg"].Value;
                    break;
                case 303:
                    response.status = GiftCodeResponse.Status.Invalid;
                    response.message = json["msg"].Value;
                    break;
                default:
                    response.status = GiftCodeResponse.Status.Unknown;
                    response.message = json["msg"].Value;
                    break;
            }
        }
        catch (Exception)
        {
            // Any failure while parsing or reading fields, such as a reply that is not JSON, ends
            // here with a fixed message.
            response.status = GiftCodeResponse.Status.Unknown;
            response.message = "Unknown error.";
        }

        if (response.status == GiftCodeResponse.Status.Ok)
        {
            Reg.PlatformAPI.ReportEvent("gift_code", "success", string.Empty);
            if (response.diamond > 0)
            {
                Reg.PlatformAPI.ReportEvent("balance_change", "gift_code", response.diamond.ToString());
                AddCoinsAnimate.AddCoins(response.diamond);
            }
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("gift_code", "fail", string.Empty);
            // An empty server message shows no toast.
            if (!string.IsNullOrEmpty(response.message))
            {
                Reg.PlatformAPI.ShowToast(response.message);
            }
        }

        Reg.EventBus.DispatchEvent("gift_code_completed", response);
    }

    private void OnGiftCodeVerificationError(string value)
    {
        GiftCodeResponse response = new GiftCodeResponse()
        {
            status = GiftCodeResponse.Status.Unknown,
            message = "Network error."
        };

        // Unlike the success callback, this path always shows its toast before dispatching.
        Reg.PlatformAPI.ShowToast(response.message);
        Reg.EventBus.DispatchEvent("gift_code_completed", response);
    }
}
