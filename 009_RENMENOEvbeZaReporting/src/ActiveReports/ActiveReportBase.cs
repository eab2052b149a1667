/*
 * Base class for the reports shown here, which clears the printer name when constructed and can
 * switch text boxes to a Chinese or Korean font. Derived reports call InitializeAsianLanguages
 * after InitializeComponent, because the font swap walks whatever sections and controls exist at
 * that moment.
 */
using System;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Internationalization;
using DataDynamics.ActiveReports;

namespace RENMENO.EvbeZa.Reporting.ActiveReports
{
    public class ActiveReportBase : ActiveReport
    {
		public ActiveReportBase()
		{
            //Prevents the default active reports preview control to be used in win/online versions
			this.Document.Printer.PrinterName = "";
		}

        /// <summary>
        /// Reads the current UI language from TranslationManager and picks a font only for Chinese
        /// ("zh") or Korean ("ko").
        /// </summary>
        protected void InitializeAsianLanguages()
        {
            System.Globalization.CultureInfo currentLanguage = TranslationManager.Instance.CurrentLanguage;

            // The two-letter name ignores the region, so both zh-CN and zh-TW give "zh".
            string languageName = currentLanguage.TwoLetterISOLanguageName;

            string fontFamilyName = String.Empty;

            // Chinese or Korean
            if (languageName == ("zh"))
            {
                fontFamilyName = "SimHei";
            }
            if (languageName == ("ko"))
            {
                fontFamilyName = "Gulim";
            }

            // Any other language leaves the name empty, and the designer fonts stay as they are.
            if (!string.IsNullOrEmpty(fontFamilyName))
            {
                this.SetFontFamily(fontFamilyName);
            }
        }

        private void SetFontFamily(string name)
        {
            // Only TextBox controls placed directly in a section are changed, and other control
            // types are skipped.
            foreach (Section section in this.Sections)
            {
                foreach (ARControl control in section.Controls)
                {
                    if (control is TextBox)
                    {
                        TextBox textBox = (TextBox)control;

                        float size = textBox.Font.Size;
                        System.Drawing.FontStyle style = textBox.Font.Style;

                        // Size and style are kept, so an 8pt bold Tahoma box becomes 8pt bold
                        // SimHei.
                        textBox.Font = new System.Drawing.Font(name, size, style);
                    }
                }
            }
        }

    }
}
