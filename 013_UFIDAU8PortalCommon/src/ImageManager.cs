/*
 * Keeps one static dictionary from image name to ImageDescriptor and fills it on demand.
 * DeclareImage turns a name into the path ICONS_PATH + name, builds a descriptor with
 * ImageDescriptor.CreateFromPath and adds it under that name. GetImageDesc declares a name the
 * first time it is asked for, and GetImage unwraps the descriptor into an ImageSource.
 * PreLoadIcons fills the dictionary ahead of time by queueing dopreloadicons on the application's
 * dispatcher. The ICON_* constants and the preload list share one key space, so a name that is
 * already declared is served from the dictionary without being built again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMedia = System.Windows.Media;

namespace UFIDA.U8.Portal.Common
{
    /// <summary>
    /// 图片管理
    /// </summary>
    public class ImageManager
    {
        /// <summary>
        /// 图片路径
        /// </summary>
        public const string ICONS_PATH = "/icons/";  
        /// <summary>
        /// 图片名称
        /// </summary>
        public const string ICON_LOGOFF = "img_logoff.jpg";
        /// <summary>
        /// Each of these values is a file name under ICONS_PATH and is also the dictionary key; for
        /// example, ICON_HELP is looked up as "help.PNG" and loaded from "/icons/help.PNG".
        /// </summary>
        public const string ICON_NAVIGATOR = "lead.PNG";
        public const string ICON_HOMEPAGE = "home_nav.PNG";
        public const string ICON_U8 = "u8.PNG";
        public const string ICON_HELP = "help.PNG";      
        public const string ICON_CLOSERED = "closered2.PNG";
        public const string ICON_CLOSEBLUE = "closeblue2.PNG";
        public const string ICON_OPENBLUE = "openblue2.PNG";
        public const string ICON_OPENRED = "openred2.PNG";
        public const string ICON_PERSP = "default_persp.PNG";
        public const string ICON_AREA = "showchild_mode.PNG";
        public const string ICON_PRODUCT = "51.PNG";
        public const string ICON_BUSIMAM = "49.PNG";
        public const string ICON_CUST = "11.PNG";
        public const string ICON_FOLDER = "folder.PNG";
        public const string ICON_ORDER = "file_obj.PNG";
        public const string ICON_DEPT = "filenav_nav.PNG";
        public const string ICON_DESKTOP = "desktop.PNG";
        public const string ICON_TIME = "waiting.PNG";
        public const string ICON_ITEM = "activity.PNG";
        public const string ICON_ORDERITEM = "step_done.PNG";
        public const string ICON_ADDBK = "bkmrk_tsk.PNG";
        public const string ICON_NEW = "add_obj.PNG";
        public const string ICON_DELETE = "delete_obj.PNG";
        public const string ICON_REFRESH = "refresh.PNG";
        public const string ICON_NEWWIZ = "new_wiz.PNG";
        public const string ICON_NEWWIZICON = "addtsk_tsk.PNG";
        public const string IMG_LOGIN_CHS = "login_chs.jpg";
        public const string IMG_LOGIN_ENG = "login_banner.PNG";
        public const string ICON_ROLE = "WB_ShowUponRole.bmp";
        public const string ICON_SCENARIO = "WB_Workbench.bmp";
        public const string ICON_NEWFOLDER = "newfolder_wiz.PNG";   
        public const string ICON_PVIEW = "pview.PNG";
        public const string ICON_RELOGON = "relogin.PNG";
        public const string ICON_EXIT = "exit.PNG";
        public const string ICON_ASSIGN = "assign.PNG";
        public const string ICON_WORKINGCENTER = "working center.PNG";
        public const string ICON_PERSONLITY = "personlity.PNG";
        public const string ICON_DETAILS = "details.PNG";
        public const string ICON_DEFAULTSETTING = "defultsetting.PNG";

        /// <summary>
        /// The page-navigation icons below also appear in the preload list by constant.
        /// </summary>
        public const string ICON_FIRST_PAGE = "first page.PNG";
        public const string ICON_PREVIOUS_PAGE = "previous page.PNG";
        public const string ICON_NEXT_PAGE = "next page.PNG";
        public const string ICON_LAST_PAGE = "last page.PNG";
        public const string ICON_REMOTE_SERVICE = "remote_service.ico";
        public const string ICON_SAVE = "save.PNG";
        public const string ICON_SAVE_ALL = "saveall.PNG";






 

   
        /// <summary>
        /// A delegate with no arguments, so dopreloadicons can be handed to Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void PreLoadIconsDelegate();
        private static void dopreloadicons()
        {
            // Literal file names and ICON_* constants are mixed here; each entry is declared under
            // its own file name.
            string[] files = new string[]
            {
                      "add a row.PNG" ,
                      "add.PNG" ,
                        ICON_NEW,
                      "Approve all.PNG" ,
                      "Approve.PNG" ,
                      "Cancel.PNG" ,
                      "close.PNG" ,
                      ICON_CLOSEBLUE,
                      ICON_CLOSERED,
                      "Confirm.PNG" ,
                      "copy.PNG" ,
                      "create.PNG" ,
                      "cut.PNG" ,
                      "Delete a row.PNG" ,
                      "delete.PNG" ,
                      "edit.PNG" ,
                      ICON_EXIT,
                      "filter.PNG" ,
                      ICON_FIRST_PAGE,
                      ICON_HELP,
                      "item.PNG" ,
                         ICON_LAST_PAGE,
                      "location.PNG" ,
                      "lock down.PNG" ,
                      "modify.PNG" ,
                      "move up.PNG" ,
                      ICON_NEXT_PAGE,
                      "next.PNG" ,
                      "open.PNG" ,
                      ICON_OPENBLUE,
                      ICON_OPENRED,
                      "Output.PNG" ,
                      "paste.PNG" ,
                      "preview.PNG" ,
                      ICON_PREVIOUS_PAGE,
                      "print preview.PNG" ,
                      "print.PNG" ,
                      "processing with.PNG" ,
                     "query.PNG" ,
                      ICON_REFRESH,
                      ICON_RELOGON,
                      "rise.PNG" ,
                      "save as.PNG" ,
                      ICON_SAVE,
                      "search.PNG" ,
                      "Select all.PNG" ,
                      "Select none.PNG" ,
                      "Select.PNG" ,
                      "setting.PNG" ,
                      "setup.PNG" ,
                      "Submit.PNG" ,
                      "synced.PNG" ,
                      "Unapprove.PNG" ,
                      "unlock.PNG" ,
                      "vary.PNG" 

           };
            // Each name goes through the private DeclareImage, which swallows errors, so a name
            // that GetImageDesc declared earlier is skipped instead of stopping the rest of the
            // list.
            foreach (string file in files)
            {
                DeclareImage(file);
            }
        }
        /// <summary>
        /// This needs Application.Current to be set, meaning a running application with a
        /// dispatcher.
        /// </summary>
        public static void PreLoadIcons()
        {
            PreLoadIconsDelegate pl = new PreLoadIconsDelegate(dopreloadicons);
            // Queued on the UI thread, which the bitmaps are bound to; startup does not wait for it.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(pl);
        }
        /// <summary>
        /// Keys are compared with the default case-sensitive string comparer, so "help.PNG" and
        /// "HELP.PNG" are separate entries.
        /// </summary>
        private static Dictionary<string, ImageDescriptor> imageDesps = new Dictionary<string, ImageDescriptor>();


        #region Initialize
        /// <summary>
        /// 根据标识获取图片
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ImageDescriptor GetImageDesc(string id)
        {
            // InitImages is called only while the dictionary is still empty.
            if (imageDesps.Count < 1)
            {
                InitImages();
            }

            // An unknown name is declared from ICONS_PATH on its first request.
            if (!imageDesps.ContainsKey(id))
            {
                DeclareImage(id);
            }

            // If CreateFromPath returned null for this name, that null descriptor is what was
            // stored and what is returned.
            return imageDesps[id];
        }
        /// <summary>
        /// 根据标识获取图片
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static SMedia.ImageSource GetImage(string Id)
        {
            // Any exception, including a null descriptor, ends in a null result instead of
            // propagating.
            try
            {
              return  GetImageDesc(Id).CreateImage();
                 
            }
            catch (Exception)
            {
            }
            return null;
        }
        private static void InitImages()
        {
          
        }
        private static void DeclareImage(string imageName)
        {
            // For example, "save.PNG" is loaded from "/icons/save.PNG" as a relative URI.
            DeclareImage(imageName, ICONS_PATH+ imageName);
        }

        private static void DeclareImage(string key, string path)
        {
            // Failures, including a duplicate-key error from Add, are swallowed and leave the
            // dictionary as it was.
            try
            {
                ImageDescriptor desc = ImageDescriptor.CreateFromPath(path);
                DeclareImage(key, desc);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 增加图片
        /// </summary>
        /// <param name="imageName">id</param>
        /// <param name="desc">图片信息</param>
        public static void DeclareImage(string imageName, ImageDescriptor desc)
        {
            // Dictionary.Add throws ArgumentException for a name already present; only the private
            // overloads catch it, so direct callers must not declare a name twice.
            imageDesps.Add(imageName, desc);
        }
        #endregion
    }
}
