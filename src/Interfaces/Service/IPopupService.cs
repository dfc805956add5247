/*
 * Declares showing popups by data-template key, each returned as an IPopup, plus closing the most
 * recent one or all.
 */
using System.Collections.Generic;
using PelriFen.Core.Service;
using GalaSoft.MvvmLight.Views;

namespace PelriFen.Core.Interfaces.Service
{
    public interface IPopupService
    {
        List<IPopup> ActivePoups { get; }

        IPopup ShowPopup(string dataTemplateKey, string popupBackgroundColorCode = "#AA000000");

        void CloseMostRecentPopup();

        void CloseAllPopups();
    }
}
