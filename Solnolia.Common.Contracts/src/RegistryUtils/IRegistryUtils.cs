using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.RegistryUtils
{
    /// <summary>
    /// Interface für RegistryUtils COM
    /// </summary>
    [Guid("2EDA74A5-6F5C-4F78-AF5C-26E17D737003")]
    [ComVisible( true )]
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    public interface IRegistryUtils
    {
        /// <summary>
        /// DispIds 1 and 2 are fixed for late-bound callers, so give any new member an unused
        /// DispId. AppliedDpiFactor has none and gets one assigned by the runtime. Its result
        /// scales the GUI: 1.25 enlarges it and 0.8 shrinks it.
        /// </summary>
        [DispId( 1 )]
        bool RenameKey(string sParentKey, string sSubKey, string sNewSubKey);

        /// <summary>
        /// Entfernt alle noch vorhanteden temporären Versionen von Jet32 bzw. Jettersoft 
        /// Aktuelle Version und Einträge werden natürlich nicht entfernt 
        /// Punkt2: Zum Betatest wurde ein gesonderter JetViewSoft-Eintrag für die beta-version erstellt, 
        /// um parallel die aktuelle Version nutzen zu können: Alle diese vorhanteden JetViewSoft-Einträge
        /// können daher nun entfernt werden
        /// </summary>
        [DispId( 2 )]
        void ClearTemporaryJVSKeys(string sJetViewSoftKey, string sProductVersion);

        /// <summary>
        /// Give back the value of dpi sharing method, DPI sharing enabled in Windows10
        /// </summary>
        /// <returns>DPI sharing value:
        /// ratio greater than 1 means GUI zoom in
        /// ratio less than 1 means GUI zoom out
        /// ratio equal to 1 means GUI no zoom
        /// </returns>
        double AppliedDpiFactor();
    }
}
