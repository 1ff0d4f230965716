// Stands in for the ShareSDK Unity plug-in (cn.sharesdk.unity3d): records what is shared and answers through shareHandler.
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ContentType { Webpage }
    public enum ResponseState { Success, Fail, Cancel }
    public enum PlatformType { Unknown }

    public class ShareContent
    {
        public readonly Hashtable fields = new Hashtable();
        public void SetTitle(string title) { fields["title"] = title; }
        public void SetText(string text) { fields["text"] = text; }
        public void SetUrl(string url) { fields["url"] = url; }
        public void SetImageUrl(string imageUrl) { fields["imageUrl"] = imageUrl; }
        public void SetShareType(ContentType type) { fields["type"] = type; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        // Every content shown, in order; and how the next shares end (set by a test or the host).
        public static readonly List<ShareContent> Shared = new List<ShareContent>();
        public static ResponseState NextResult = ResponseState.Success;

        public EventHandler shareHandler;
        int m_ReqId;

        // Records the content and answers at once through shareHandler with NextResult.
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            Shared.Add(content);
            int id = ++m_ReqId;
            var result = new Hashtable();
            if (NextResult == ResponseState.Fail)
            {
                result["error_code"] = -1;
                result["error_msg"] = "share failed";
            }
            if (shareHandler != null) shareHandler(id, NextResult, PlatformType.Unknown, result);
            return id;
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return JsonMapper.ToJson(json); }
    }
}
