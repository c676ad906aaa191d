/*
 * Shared helpers for the interface: NGUI colour markup around text, quality and list colours,
 * button and widget states, input fields, name and text filters, time and number formatting, and a
 * few file and retry helpers. Most members are static; the instance ones are reached through
 * Single<Utility>.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GameCore
{
    public class Utility : Single<Utility>
    {
        public enum QualityColor
        {
            QC_White = 0,
            QC_Green,
            QC_Blue,
            QC_Purple,
            QC_Orange,
            QC_Red,
            QC_Yellow,
            QC_Grey,
        }

        public static Utility GetSingle()
        {
            return Single<Utility>.Instance;
        }

        #region colours
        public static readonly string DescriptionLabelColorStr = "[c8b48c]";
        public static readonly Color ListSelectColor = new Color(1f, 0.85f, 0.45f, 1f);
        public static readonly Color ListUnselectColor = Color.white;
        public static readonly Color ListFinishedSelectColor = new Color(0.6f, 1f, 0.6f, 1f);
        public static readonly Color ListInvalidSelectColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static readonly Color TipGradientBottompColor = new Color(1f, 0.8f, 0.4f, 1f);

        static readonly string[] sQualityHex = { "ffffff", "3fe05a", "3fa9ff", "c864ff", "ff9a2e", "ff3c3c", "ffe13c", "9a9a9a" };

        static string Wrap(string hex, string text) { return "[" + hex + "]" + text + "[-]"; }

        public static string YellowColor(string text) { return Wrap("ffe13c", text); }
        public static string RedColor(string text) { return Wrap("ff3c3c", text); }
        public static string GreenColor(string text) { return Wrap("3fe05a", text); }
        public static string BlueColor(string text) { return Wrap("3fa9ff", text); }
        public static string OrangeColor(string text) { return Wrap("ff9a2e", text); }
        public static string PurpleColor(string text) { return Wrap("c864ff", text); }
        public static string GreyColor(string text) { return Wrap("9a9a9a", text); }
        public static string WhiteColor(string text) { return Wrap("ffffff", text); }

        public static string RemoveColor(string text)
        {
            return string.IsNullOrEmpty(text) ? text : Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty);
        }

        public static string QualityColorFonts(string text, int quality)
        {
            return Wrap(sQualityHex[Mathf.Clamp(quality, 0, sQualityHex.Length - 1)], text);
        }

        public static Color GetQualityColor(QualityColor quality)
        {
            return GetColorFrom16(sQualityHex[Mathf.Clamp((int)quality, 0, sQualityHex.Length - 1)], 1f);
        }

        public static Color GetUIColor(QualityColor quality)
        {
            return GetQualityColor(quality);
        }

        public static Color GetColorFrom255(int r, int g, int b, int a = 255)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static Color GetColorFrom16(string hex, float alpha)
        {
            hex = hex.TrimStart('#');
            int v = Convert.ToInt32(hex.Substring(0, 6), 16);
            return new Color(((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f, alpha);
        }

        public static string Convert255toString(int r, int g, int b)
        {
            return string.Format("[{0:x2}{1:x2}{2:x2}]", r, g, b);
        }

        public static Color Gray(Color c)
        {
            float g = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
            return new Color(g, g, g, c.a);
        }
        #endregion

        #region widgets
        /// <summary>
        /// Tints every widget under the transform; with grey set the tint is the grey of the colour.
        /// </summary>
        public static void SetColor(Transform trans, Color color, bool grey = false)
        {
            if (trans == null) return;
            foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>(true))
            {
                w.color = grey ? Gray(color) : color;
            }
        }

        public static void SetGrey(Transform trans, bool grey)
        {
            SetColor(trans, grey ? Color.grey : Color.white);
        }

        public static void SetBtnState(UIButton btn, bool enable = true, Color color = default(Color), LABELCOLOR labelColor = LABELCOLOR.NORMAL)
        {
            if (btn == null) return;
            btn.isEnabled = enable;
            SetGrey(btn.transform, !enable);
        }

        /// <summary>
        /// Turns the object's colliders and buttons on or off without hiding it.
        /// </summary>
        public static void SetState(GameObject go, bool enable)
        {
            if (go == null) return;
            foreach (Collider c in go.GetComponentsInChildren<Collider>(true)) c.enabled = enable;
            foreach (UIButton b in go.GetComponentsInChildren<UIButton>(true)) b.isEnabled = enable;
        }

        public static void QuickSetButtonTexture(UIButton btn, string spriteName)
        {
            if (btn != null) btn.normalSprite = spriteName;
        }

        public static void SetLayer(Transform trans, string layer)
        {
            SetLayer(trans, LayerMask.NameToLayer(layer));
        }

        public static void SetLayer(Transform trans, int layer)
        {
            if (trans == null) return;
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; i++) SetLayer(trans.GetChild(i), layer);
        }

        /// <summary>
        /// Finds an object by its full path from a root object, e.g. "UIRoot/MainPage/Btn".
        /// </summary>
        public static Transform FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Split(new char[] { '/' }, 2);
            GameObject root = GameObject.Find(parts[0]);
            if (root == null) return null;
            return parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
        }

        public static Vector3 GetVector(string text)
        {
            string[] parts = text.Split(',');
            Vector3 v = Vector3.zero;
            for (int i = 0; i < parts.Length && i < 3; i++) v[i] = float.Parse(parts[i]);
            return v;
        }

        public static void ShowPopView(int id)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get(id));
        }

        public static void ShowPopView(string msg)
        {
            Single<UIHandler>.Instance.ShowPopView(msg);
        }

        public void InitUIInput(UIInput input, string defaultText, int limit = 0)
        {
            if (input == null) return;
            input.defaultText = defaultText;
            if (limit > 0) input.characterLimit = limit;
        }

        public void InitBlackUIInput(UIInput input, string defaultText, int limit = 0)
        {
            InitUIInput(input, defaultText, limit);
        }

        /// <summary>
        /// World position to a local position under the UI root, through the main camera and the UI
        /// camera.
        /// </summary>
        public Vector3 WordToViewPoint(Vector3 world, Camera camera = null)
        {
            if (camera == null && MainCamera.GetSingle() != null) camera = MainCamera.GetSingle().mCamera;
            Camera ui = Single<UIHandler>.Instance.UICamera;
            if (camera == null || ui == null) return Vector3.zero;
            Vector3 screen = camera.WorldToScreenPoint(world);
            Vector3 pos = ui.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
            Transform root = Single<UIHandler>.Instance.MainPanel;
            return root != null ? root.InverseTransformPoint(pos) : pos;
        }

        /// <summary>
        /// Lights the lantern dots one after another along a path: curIndex moves one step a call
        /// and wraps at pathCount; the lit dot's state sprite is shown enlarged, the others at their
        /// own size.
        /// </summary>
        public void LanternAnim(List<PathNode> nodes, int pathCount, int curIndex)
        {
            for (int i = 0; i < pathCount && i < nodes.Count; i++)
            {
                nodes[i].state.transform.localScale = Vector3.one * (i == curIndex % pathCount ? 1.5f : 1f);
            }
        }
        #endregion

        #region text
        public static string UIDTag
        {
            get { return GameInfo.UID.ToString(); }
        }

        /// <summary>
        /// Characters outside ASCII count two, so a name's length matches its printed width.
        /// </summary>
        public static int GetLength(string text)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            int len = 0;
            foreach (char c in text) len += c > 127 ? 2 : 1;
            return len;
        }

        static bool HasMaskWord(string text)
        {
            if (!StaticDatar.IsLoaded) return false;
            foreach (JDMaskWord w in StaticDatar.G.m_MaskWord_list)
            {
                if (!string.IsNullOrEmpty(w.world) && text.Contains(w.world)) return true;
            }
            return false;
        }

        static void Tell(string msg, bool dialog)
        {
            if (dialog) Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, msg);
            else Single<UIHandler>.Instance.ShowPopView(msg);
        }

        /// <summary>
        /// True when the text may not be used: empty, longer than limit, or holding a masked word;
        /// the message is shown then.
        /// </summary>
        public static bool Filter(string text, int limit, string msg, bool dialog = false)
        {
            if (string.IsNullOrEmpty(text) || GetLength(text) > limit || HasMaskWord(text))
            {
                Tell(msg, dialog);
                return true;
            }
            return false;
        }

        public static bool FilterWithPixel(string text, int width, int limit, string msg, bool dialog = false)
        {
            if (string.IsNullOrEmpty(text) || width > limit || HasMaskWord(text))
            {
                Tell(msg, dialog);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text with masked words starred out, or empty (after the message) when it is
        /// empty or longer than limit.
        /// </summary>
        public static string FilterMask(string text, int limit, string msg, bool dialog = true)
        {
            if (string.IsNullOrEmpty(text) || GetLength(text) > limit)
            {
                Tell(msg, dialog);
                return string.Empty;
            }
            if (StaticDatar.IsLoaded)
            {
                foreach (JDMaskWord w in StaticDatar.G.m_MaskWord_list)
                {
                    if (!string.IsNullOrEmpty(w.world)) text = text.Replace(w.world, new string('*', w.world.Length));
                }
            }
            return text;
        }

        public static string ToLocalize(string table, object key, params object[] args)
        {
            string text = key is int ? Localization.Get((int)key) : Localization.Get(key.ToString());
            return args.Length > 0 ? string.Format(text, args) : text;
        }

        /// <summary>
        /// A typed key that names a develop-mode switch in the manifest toggles the mode and returns
        /// true; any other text returns false.
        /// </summary>
        public bool CheckSwitchMode(string key)
        {
            string code = GameManifestManager.TryGet("switchmode", string.Empty);
            if (string.IsNullOrEmpty(code) || key != code) return false;
            Config.ModeDevelop = Config.ModeDevelop == DevelopMode.DM_Develop ? DevelopMode.DM_Product : DevelopMode.DM_Develop;
            return true;
        }

        /// <summary>
        /// True when key is the MD5 (hex) of the text's UTF-8 bytes.
        /// </summary>
        public bool CheckKey(string text, string key)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return string.Equals(BitConverter.ToString(hash).Replace("-", string.Empty), key, StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion

        #region numbers and time
        public static string num_to_str2(int n) { return n.ToString("D2"); }

        public static string FormatIndex2(int n) { return n.ToString("D2"); }

        public static string FormatIndex6(int n) { return n.ToString("D6"); }

        // The English ordinal ending of a place: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st, 22nd...
        public static string OrdinalSuffix(int n)
        {
            if (n % 100 / 10 == 1) return "th";
            switch (n % 10) { case 1: return "st"; case 2: return "nd"; case 3: return "rd"; default: return "th"; }
        }

        public static double ConvertToUnixTimestamp(DateTime date)
        {
            return Math.Floor((date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
        }

        // A unix time in seconds, in the server's time as ServerTime.Now runs.
        static DateTime FromUnix(long seconds)
        {
            return ServerTime.Instance.ConvertFromTimestamp(seconds * 1000.0);
        }

        public static string GetWeekDayString(int day)
        {
            return Localization.Get("WeekDay" + day);
        }

        public static string GetDetailTimeDes(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm");
        }

        // A timestamp in milliseconds, shown in the server's time as ServerTime.Now runs.
        public static string GetDetailTimeDes(long timestamp)
        {
            return GetDetailTimeDes(ServerTime.Instance.ConvertFromTimestamp(timestamp));
        }

        /// <summary>
        /// Time left until the given moment as days, hours and minutes, e.g. "2d 03:15".
        /// </summary>
        public static string GetFormatRemainTime(DateTime end)
        {
            TimeSpan ts = end - ServerTime.Now;
            if (ts.TotalSeconds < 0) ts = TimeSpan.Zero;
            return ts.Days > 0 ? string.Format("{0}d {1:D2}:{2:D2}", ts.Days, ts.Hours, ts.Minutes)
                               : string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
        }

        public static string GetFormatRemainTime(long timestamp)
        {
            return GetFormatRemainTime(ServerTime.Instance.ConvertFromTimestamp(timestamp));
        }

        public static string GetRemainTime(DateTime end)
        {
            return GetFormatRemainTime(end);
        }

        public static string GetShortRemainTime(DateTime end)
        {
            TimeSpan ts = end - ServerTime.Now;
            if (ts.TotalSeconds < 0) ts = TimeSpan.Zero;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// How long ago the last login was, from its unix time in seconds.
        /// </summary>
        public static string LastLoginToString(long login)
        {
            TimeSpan ts = ServerTime.Now - FromUnix(login);
            if (ts.TotalDays >= 1) return Localization.Get("DaysAgo", (int)ts.TotalDays);
            if (ts.TotalHours >= 1) return Localization.Get("HoursAgo", (int)ts.TotalHours);
            return Localization.Get("MinutesAgo", Math.Max(1, (int)ts.TotalMinutes));
        }
        #endregion

        #region files
        /// <summary>
        /// Text of a bundled file under Resources/LocalConfig.
        /// </summary>
        public string ReadStringFromBytesFile(string name)
        {
            TextAsset t = Resources.Load("LocalConfig/" + name) as TextAsset;
            return t == null ? string.Empty : Encoding.UTF8.GetString(t.bytes);
        }

        public void WriteString(string name, string content)
        {
            string path = Config.FilePath + name;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public static void WriteTexture(byte[] bytes, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Asks the player whether to try a failed step again: confirm counts the try and runs the
        /// step again, cancel quits when quitOnCancel is set.
        /// </summary>
        public void TryDoIt(CallBack step, string msg, ref int tryCount, bool quitOnCancel)
        {
            tryCount++;
            Single<UIHandler>.Instance.ShowDialog(quitOnCancel ? DialogStyle.DS_ConfirmCancel : DialogStyle.DS_ConfirmOnly, string.Empty, msg, (string s) =>
            {
                if (s == "confirm" || !quitOnCancel)
                {
                    step();
                }
                else
                {
                    Application.Quit();
                }
            });
        }
        #endregion
    }

    /// <summary>
    /// Utility's helpers in the form callers use on the object itself.
    /// </summary>
    public static class Utils
    {
        public static string YellowColor(this string text) { return Utility.YellowColor(text); }
        public static string RedColor(this string text) { return Utility.RedColor(text); }
        public static string GreenColor(this string text) { return Utility.GreenColor(text); }
        public static string GreyColor(this string text) { return Utility.GreyColor(text); }
        public static string OrangeColor(this string text) { return Utility.OrangeColor(text); }
        public static string BlueColor(this string text) { return Utility.BlueColor(text); }
        public static string RemoveColor(this string text) { return Utility.RemoveColor(text); }
        public static string QualityColorFonts(this string text, int quality) { return Utility.QualityColorFonts(text, quality); }
        public static Vector3 GetVector(this string text) { return Utility.GetVector(text); }
        public static Color Gray(this Color color) { return Utility.Gray(color); }
        public static void SetColor(this Transform trans, Color color, bool grey = false) { Utility.SetColor(trans, color, grey); }
        public static void SetLayer(this Transform trans, string layer) { Utility.SetLayer(trans, layer); }
        public static void SetLayer(this Transform trans, int layer) { Utility.SetLayer(trans, layer); }
        public static void SetBtnState(this UIButton btn, bool enable) { Utility.SetBtnState(btn, enable); }
    }
}
