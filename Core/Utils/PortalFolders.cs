/*
 * Flag values for portal folders; Images | PublicDownloads equals 3.
 */
using System;

namespace WelriNo.Core.Utils
{
    [Flags()]
    public enum PortalFolders
    {
        Images                  =   0x00000001,
        PublicDownloads         =   0x00000002  
    }
}
