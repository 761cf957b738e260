/*
 * Lets any thread update WinForms controls. Each operation checks InvokeRequired; off the UI
 * thread, it wraps itself in a delegate and re-enters through the control's Invoke, which blocks
 * until the UI thread has run it, or through BeginInvoke, which queues it and returns at once, as
 * pAsync chooses. On the UI thread the property is set directly. Overloads without pAsync pass
 * false, so they block. The re-entered call arrives on the UI thread, where InvokeRequired is
 * false, and the assignment is made.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SelbeBex.Statics
{
    public static class SafeThreadServices
    {
        #region Internal Delegates

        /// <summary>
        /// Each delegate has the signature of the overload without pAsync, so building it from the
        /// method group binds to that overload. The marshalled call then reaches the pAsync version
        /// with false.
        /// </summary>
        private delegate void SafeWriteControlTextDelegate(Control pControl, String pText);
        private delegate void SafeWriteFitToSizeTextDelegate(Control pControl, float pMaxFontSize, float pMinFontSize, String pText);
        private delegate void SafeChangeControlColorDelegate(Control pControl, Color pBackColor, Color pForeColor);
        private delegate void SafeChangeControlFontDelegate(Control pControl, Font pFont);
        private delegate void SafeChangeControlColorAndFontDelegate(Control pControl, Color pBackColor, Color pForeColor, Font pFont);
        private delegate void SafeSetEnableDelegate(Control pControl, Boolean pValue);
        /// <summary>
        /// The value argument is an int, matching ProgressBar.Value.
        /// </summary>
        private delegate void SafeSetProgressBarValueDelegate(ProgressBar pControl, int pValue);
        
        #endregion

        #region Public Methods

        public static void SetProgressBarValue(ProgressBar pControl, int pValue)
        {
            try
            {
                SafeThreadServices.SetProgressBarValue(pControl, pValue, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With pAsync true the value is only queued, so it may be applied after this method
        /// returns, and a caller that reads Value straight away can still see the old value.
        /// </summary>
        public static void SetProgressBarValue(ProgressBar pControl, int pValue, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    SafeSetProgressBarValueDelegate lDelegate = new SafeSetProgressBarValueDelegate(SafeThreadServices.SetProgressBarValue);
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        // The object array's elements must be in the delegate's parameter order,
                        // because Invoke and BeginInvoke pass them positionally.
                        pControl.BeginInvoke(lDelegate, new object[] { pControl, pValue });
                    }
                    else
                    {
                        // Invoke waits for the UI thread to run the delegate. A caller that the UI
                        // thread is itself waiting on must therefore use the pAsync form, or both
                        // threads wait forever.
                        pControl.Invoke(lDelegate, new object[] { pControl, pValue });
                    }
                }
                else
                {
                    // On this direct path, a value outside the bar's Minimum to Maximum range
                    // throws ArgumentOutOfRangeException, which is rethrown to the caller.
                    pControl.Value = pValue;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void WriteText(Control pControl, String pText)
        {
            try
            {
                SafeThreadServices.WriteText(pControl, pText, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works the same way as SetProgressBarValue, but assigns Text.
        /// </summary>
        public static void WriteText(Control pControl, String pText, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    SafeWriteControlTextDelegate lDelegate = new SafeWriteControlTextDelegate(SafeThreadServices.WriteText);
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        pControl.BeginInvoke(lDelegate, new object[] { pControl, pText });
                    }
                    else
                    {
                        pControl.Invoke(lDelegate, new object[] { pControl, pText });
                    }
                }
                else
                {
                    pControl.Text = pText;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The shorter AppendText overloads fill in a null separator, which means plain
        /// concatenation, and pAsync false where it is not given.
        /// </summary>
        public static void AppendText(Control pControl, String pText)
        {
            try
            {
                SafeThreadServices.AppendText(pControl, pText, null, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void AppendText(Control pControl, String pText, Boolean pAsync)
        {
            try
            {
                SafeThreadServices.AppendText(pControl, pText, null, pAsync);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void AppendText(Control pControl, String pText, String pSeparator)
        {
            try
            {
                SafeThreadServices.AppendText(pControl, pText, pSeparator, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Appends pText to the current text and adds pSeparator only when the control already has
        /// text. With separator ", ", "a" plus "b" becomes "a, b", and an empty control becomes
        /// just "b". A null pText adds nothing, but the separator is still added.
        /// </summary>
        public static void AppendText(Control pControl, String pText, String pSeparator, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    // An anonymous MethodInvoker captures all four arguments, so no declared
                    // delegate is needed. It re-enters with pAsync false because by then it is
                    // already running on the UI thread.
                    MethodInvoker lDelegate = delegate { SafeThreadServices.AppendText(pControl, pText, pSeparator, false); };
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        pControl.BeginInvoke(lDelegate);
                    }
                    else
                    {
                        pControl.Invoke(lDelegate);
                    }
                    // Returning here stops the background thread from reading and writing Text
                    // itself after it has handed the work to the UI thread.
                    return;
                }
                // The current text is read on the UI thread right before it is rewritten. Two
                // appends queued from different threads therefore run one after the other, and the
                // second sees the first one's result.
                String lTextoNuevo = pControl.Text;

                if (lTextoNuevo != "" && pSeparator != null)
                {
                    lTextoNuevo += pSeparator;
                }
                if (pText != null)
                {
                    lTextoNuevo += pText;
                }
                // pAsync is passed on, but on the UI thread InvokeRequired is false, so WriteText
                // assigns Text at once.
                SafeThreadServices.WriteText(pControl, lTextoNuevo, pAsync);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void ChangeColor(Control pControl, Color pBackColor, Color pForeColor)
        {
            try
            {
                SafeThreadServices.ChangeColor(pControl, pBackColor, pForeColor, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Back and fore colours are marshalled together and assigned in the same UI-thread call.
        /// </summary>
        public static void ChangeColor(Control pControl, Color pBackColor, Color pForeColor, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    SafeChangeControlColorDelegate lDelegate = new SafeChangeControlColorDelegate(SafeThreadServices.ChangeColor);
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        // The array order (control, back colour, fore colour) must match
                        // SafeChangeControlColorDelegate's parameters.
                        pControl.BeginInvoke(lDelegate, new object[] { pControl, pBackColor, pForeColor });
                    }
                    else
                    {
                        pControl.Invoke(lDelegate, new object[] { pControl, pBackColor, pForeColor });
                    }
                }
                else
                {
                    pControl.BackColor = pBackColor;
                    pControl.ForeColor = pForeColor;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void ChangeFont(Control pControl, Font pFont)
        {
            try
            {
                SafeThreadServices.ChangeFont(pControl, pFont, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The control keeps a reference to pFont rather than a copy. The caller should therefore
        /// not dispose the font while the control still uses it.
        /// </summary>
        public static void ChangeFont(Control pControl, Font pFont, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    SafeChangeControlFontDelegate lDelegate = new SafeChangeControlFontDelegate(SafeThreadServices.ChangeFont);
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        pControl.BeginInvoke(lDelegate, new object[] { pControl, pFont });
                    }
                    else
                    {
                        pControl.Invoke(lDelegate, new object[] { pControl, pFont });
                    }
                }
                else
                {
                    pControl.Font = pFont;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void ChangeColorAndFont(Control pControl, Color pBackColor, Color pForeColor, Font pFont)
        {
            try
            {
                SafeThreadServices.ChangeColorAndFont(pControl, pBackColor, pForeColor, pFont, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Applies both colours and the font in a single marshalled call, instead of two separate
        /// trips to the UI thread through ChangeColor and ChangeFont.
        /// </summary>
        public static void ChangeColorAndFont(Control pControl, Color pBackColor, Color pForeColor, Font pFont, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    SafeChangeControlColorAndFontDelegate lDelegate = new SafeChangeControlColorAndFontDelegate(SafeThreadServices.ChangeColorAndFont);
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        pControl.BeginInvoke(lDelegate, new object[] { pControl, pBackColor, pForeColor, pFont });
                    }
                    else
                    {
                        pControl.Invoke(lDelegate, new object[] { pControl, pBackColor, pForeColor, pFont });
                    }
                }
                else
                {
                    pControl.BackColor = pBackColor;
                    pControl.ForeColor = pForeColor;
                    pControl.Font = pFont;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void SetEnable(Control pControl, Boolean pValue)
        {
            try
            {
                SafeThreadServices.SetEnable(pControl, pValue, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// In WinForms, Enabled also applies to child controls, so disabling a container this way
        /// disables everything inside it.
        /// </summary>
        public static void SetEnable(Control pControl, Boolean pValue, Boolean pAsync)
        {
            try
            {
                if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                {
                    SafeSetEnableDelegate lDelegate = new SafeSetEnableDelegate(SafeThreadServices.SetEnable);
                    //El control fue creado en otro Thread
                    if (pAsync)
                    {
                        pControl.BeginInvoke(lDelegate, new object[] { pControl, pValue });
                    }
                    else
                    {
                        pControl.Invoke(lDelegate, new object[] { pControl, pValue });
                    }
                }
                else
                {
                    pControl.Enabled = pValue;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Refits the font to the text the control already shows. The text is read from
        /// pControl.Text before any marshalling takes place.
        /// </summary>
        public static void SetFitToSizeFont(Control pControl, float pMaxFontSize, float pMinFontSize)
        {
            try
            {
                SafeThreadServices.WriteFitToSizeText(pControl, pMaxFontSize, pMinFontSize, pControl.Text, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This overload has no try block of its own, but exceptions from the fitting itself are
        /// swallowed by WriteFitToSizeText.
        /// </summary>
        public static void SetFitToSizeFont(Control pControl, float pMaxFontSize, float pMinFontSize, Boolean pAsync)
        {
            SafeThreadServices.WriteFitToSizeText(pControl, pMaxFontSize, pMinFontSize, pControl.Text, pAsync);
        }

        public static void WriteFitToSizeText(Control pControl, float pMaxFontSize, float pMinFontSize, String pText)
        {
            try
            {
                SafeThreadServices.WriteFitToSizeText(pControl, pMaxFontSize, pMinFontSize, pText, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The outer catch discards everything the inner block rethrows, so fitting errors never
        /// reach the caller of this method.
        /// </summary>
        public static void WriteFitToSizeText(Control pControl, float pMaxFontSize, float pMinFontSize, String pText, Boolean pAsync)
        {
            try
            {
                try
                {
                    if (pControl.InvokeRequired)//Esto indica que se esta utilizando un Thread que no es el de la interfaz
                    {
                        SafeWriteFitToSizeTextDelegate lDelegate = new SafeWriteFitToSizeTextDelegate(SafeThreadServices.WriteFitToSizeText);
                        //El control fue creado en otro Thread
                        if (pAsync)
                        {
                            pControl.BeginInvoke(lDelegate, new object[] { pControl, pMaxFontSize, pMinFontSize, pText});
                        }
                        else
                        {
                            pControl.Invoke(lDelegate, new object[] { pControl, pMaxFontSize, pMinFontSize, pText});
                        }
                    }
                    else
                    {
                        // On the UI thread the work goes to Functions.WriteFitToSizeText, which
                        // measures the text against the control's inner area and then sets the
                        // font and the text.
                        Statics.Functions.WriteFitToSizeText(pControl, pMaxFontSize, pMinFontSize, pText);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
