/*
 * Static WinForms helpers that trim a trailing path separator, fit a control's font to its text,
 * and report process and operating system bitness. The font helpers form a chain. SetFitToSizeFont
 * passes the control's own text to WriteFitToSizeText, which works out the control's inner area,
 * gets a font from GetFitToSizeFont and applies it. Exceptions inside the fitting code are
 * swallowed, so the caller is never told when fitting fails.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace SelbeBex.Statics
{
    public static class Functions
    {
        #region RemoveLastSlash

        /// <summary>
        /// Removes at most one trailing '\' or '/'. "C:\temp\" becomes "C:\temp" and "C:\temp\\"
        /// becomes "C:\temp\"; null and empty strings come back unchanged.
        /// </summary>
        public static String RemoveLastSlash(String pPath)
        {
            try
            {
                if (pPath != null && pPath.Length > 0)
                {
                    if (pPath[pPath.Length - 1] == '\\' || pPath[pPath.Length - 1] == '/')
                    {
                        pPath = pPath.Substring(0, pPath.Length - 1);
                    }
                }
                return pPath;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Resize Font

        public static void SetFitToSizeFont(Control pControl, float pMaxFontSize, float pMinFontSize)
        {
            WriteFitToSizeText(pControl, pMaxFontSize, pMinFontSize, pControl.Text);
        }

        public static void WriteFitToSizeText(Control pControl, float pMaxFontSize, float pMinFontSize, String pText)
        {
            try
            {
                // The usable area is the control size minus its margin and padding on each axis.
                // For example, a 200x40 control with margin 3 and padding 2 on every side gives
                // 200-6-4 by 40-6-4, that is 190x30.
                Font lFont = GetFitToSizeFont(pControl.Font, pMaxFontSize, pMinFontSize, pText, new Size(pControl.Width - pControl.Margin.Horizontal - pControl.Padding.Horizontal, pControl.Height - pControl.Margin.Vertical - pControl.Padding.Vertical));
                pControl.Font = lFont;
                // Text is reassigned only when it differs, so a call that passes the control's
                // current text changes just the font.
                if (pControl.Text != pText)
                {
                    pControl.Text = pText;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses a size between pMinFontSize and pMaxFontSize at which pText fits pClientSize,
        /// keeping the starting font's name and style. An empty text returns the starting font
        /// unchanged.
        /// </summary>
        public static Font GetFitToSizeFont(Font pStartingFont, float pMaxFontSize, float pMinFontSize, String pText, Size pClientSize)
        {
            Font lResultFont = pStartingFont;
            try
            {
                if (pText != "")
                {
                    Font lMaxFont = new Font(pStartingFont.Name, pMaxFontSize, pStartingFont.Style);
                    Size lMaxSizeText = TextRenderer.MeasureText(pText, lMaxFont, pClientSize);

                    // If the text fits at the maximum size, that font is used directly. Otherwise
                    // the size is estimated by linear interpolation between the measurements at
                    // the minimum and maximum sizes.
                    if (lMaxSizeText.Width > pClientSize.Width || lMaxSizeText.Height > pClientSize.Height)
                    {
                        Font lMinFont = new Font(pStartingFont.Name, pMinFontSize, pStartingFont.Style);
                        Size lMinSizeText = TextRenderer.MeasureText(pText, lMinFont, pClientSize);

                        // Example: min 10 and max 20, with text 100 px wide at size 10 and 200 px
                        // wide at size 20, in a client 150 px wide, gives 10 + 10/100 × 50 = 15.
                        // Height is estimated the same way and the smaller estimate is used.
                        float lWidthMaxSize = pMinFontSize + (pMaxFontSize - pMinFontSize) / (lMaxSizeText.Width - lMinSizeText.Width) * (pClientSize.Width - lMinSizeText.Width);
                        float lHeightMaxSize = pMinFontSize + (pMaxFontSize - pMinFontSize) / (lMaxSizeText.Height - lMinSizeText.Height) * (pClientSize.Height - lMinSizeText.Height);
                        float lMaxSizeToUse = Math.Min(lWidthMaxSize, lHeightMaxSize);

                        // Caps the estimate at the maximum in case the interpolation overshoots
                        // it.
                        if (lMaxSizeToUse > pMaxFontSize)
                        {
                            lMaxSizeToUse = pMaxFontSize;
                        }

                        lResultFont = new Font(pStartingFont.Name, lMaxSizeToUse, pStartingFont.Style);
                        Size lSizeText = TextRenderer.MeasureText(pText, lResultFont, pClientSize);
                        // Interpolation is only an estimate because text does not scale exactly
                        // with font size. The size therefore drops one point at a time until the
                        // text fits or the size reaches the minimum.
                        while ((lSizeText.Width > pClientSize.Width || lSizeText.Height > pClientSize.Height) && lResultFont.Size > pMinFontSize)
                        {
                            lResultFont = new Font(lResultFont.Name, lResultFont.Size - 1, lResultFont.Style);
                            lSizeText = TextRenderer.MeasureText(pText, lResultFont, pClientSize);
                        }
                        // Stepping by one point can go below the minimum (10.5 drops to 9.5 with a
                        // minimum of 10), and an estimate already under the minimum skips the
                        // loop. In both cases the size is raised back to the minimum, even if the
                        // text still overflows.
                        if (lResultFont.Size < pMinFontSize)
                        {
                            lResultFont = new Font(lResultFont.Name, pMinFontSize, lResultFont.Style);
                        }
                    }
                    else
                    {
                        lResultFont = lMaxFont;
                    }
                }
            }
            catch
            {
            }
            return lResultFont;
        }
        #endregion

        #region Detect Architecture of system

        public static bool IsRunningAt64Bit()
        {
            try
            {
                Boolean lResult = false;

                // An IntPtr is 8 bytes in a 64-bit process, so this checks the process and not the
                // OS. A 32-bit process on 64-bit Windows gets false here but true from
                // Is64BitOperativeSystem.
                if (Marshal.SizeOf(typeof(IntPtr)) == 8)
                {
                    lResult = true;
                }

                return lResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static Boolean Is64BitOperativeSystem()
        {
            try
            {
                Boolean lResult = false;

                lResult = Environment.Is64BitOperatingSystem;

                return lResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion
    }
}
