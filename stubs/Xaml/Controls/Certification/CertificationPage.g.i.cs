// Off Windows only: stands in for the CertificationPage.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Certification/CertificationPage.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Certification
{
    partial class CertificationPage
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Certification/CertificationPage.xaml"));
        }
    }
}
