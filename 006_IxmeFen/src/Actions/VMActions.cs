using System;
using IxmeFen.ViewModels;

namespace IxmeFen.Actions
{
    /// <summary>
    /// VM层通信
    /// </summary>
    public class VMActions
    {
        /// <summary>
        /// 套餐转租赁提示
        /// </summary>
        public static Action<CameraItemVM> NotifyPackageHandler;

       /// <summary>
       /// 套餐转租赁
       /// </summary>
       /// <param name="t"></param>
        public static void NotifyPackage(CameraItemVM t)
        {
            // The null check keeps a notice with no subscriber from throwing; only the most
            // recently attached handler chain receives it.
            if (NotifyPackageHandler != null)
            {
                NotifyPackageHandler(t);
            }
        }
    }
}
