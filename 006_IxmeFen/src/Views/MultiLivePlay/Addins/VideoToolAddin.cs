/*
 * Subclasses AddinAbstract and only hands its block to the base constructor, adding no behavior of
 * its own.
 */
using DrareTra.Enums;
using System.Windows.Controls;
using ICSharpCode.SharpZipLib.Zip;
using DrareTra.Helpers;

namespace IxmeFen.Views.MultiLivePlay.Addins
{
    public class VideoToolAddin : AddinAbstract
    {
        public VideoToolAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }
    }
}
