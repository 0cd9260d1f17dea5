using GUI.Services;
using System;

namespace GUI.ViewModels
{
    public class SplashScreenViewModel : ISplashScreenViewModel
    {
        private IExecutableVersioningInformationService _versioningInformationService;
        private int _year;

        public SplashScreenViewModel(IExecutableVersioningInformationService versioningInformationService, int year)
        {
            _versioningInformationService = versioningInformationService;
            _year = year;
        }

        /// <summary>
        /// Uses the current local year; the two-argument constructor accepts any year, so the
        /// output can be fixed.
        /// </summary>
        public SplashScreenViewModel(IExecutableVersioningInformationService versioningInformationService) :
            this(versioningInformationService, DateTime.Now.Year)
        { }

        public string Title
        {
            get
            {
                return "Belvonia Data Suite 2";
            }
        }

        public string Version
        {
            get
            {
                // Read from the service on every access and never cached here.
                return _versioningInformationService.Version;
            }
        }

        public string Copyright
        {
            get
            {
                // The year comes from the field, so it stays the one captured at construction even
                // if the app keeps running into a new year.
                return $"Copyright ©{_year}. Belvonia Science Ltd. All rights reserved";
            }
        }
    }
}
