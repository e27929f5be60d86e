/*
 * Singleton component kept across scene loads. CheckFbLogin always returns false, and neither
 * login method does anything further. Two static helpers build a picture request path and read the
 * picture URL out of a parsed response dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class FBController : Singleton<FBController>
{
   public static FBController backLink;
   private const string installed = "installed";
   public static bool CheckFbLogin { get => false; }

   void Awake()
   {
       DontDestroyOnLoad(this);
       Singleton<FBController>.Instance = this;
   }
   void Start()
   {
   }
   public static void fbLogin()
   {
       if (backLink == null)
       {
           return;
       }
   }
   public void FBlogin()
   {
   }
  
   public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
   {
       string url = string.Format("/{0}/picture", facebookID);

       string query = width != null ? "&width=" + width.ToString() : "";
       query += height != null ? "&height=" + height.ToString() : "";
       query += type != null ? "&type=" + type : "";
       // This is always appended, so the query is never empty and ?g is always added. Id 42 with
       // width 100 gives /42/picture?g&width=100&redirect=false.
       query += "&redirect=false";

       if (query != "") url += "?g" + query;
       return url;
   }

   public static string DeserializePictureURLObject(object pictureObj)
   {
       // Expects a dictionary whose data entry is itself a dictionary. A wrong type throws
       // InvalidCastException, a missing data key throws KeyNotFoundException, and a missing url
       // gives null.
       var picture = (Dictionary<string, object>)(((Dictionary<string, object>)pictureObj)["data"]);

       object pictureUrl = null;
       if (picture.TryGetValue("url", out pictureUrl))
       {

           return (string)pictureUrl;
       }

       return null;
   }
}
