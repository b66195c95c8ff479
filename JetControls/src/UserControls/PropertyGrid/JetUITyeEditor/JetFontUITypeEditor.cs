/*
 * Edits a font in a property grid by showing a modal FontDialog and spreading the result across
 * sibling properties. EditValue acts only on properties carrying PropertyJetStringListAttribute.
 * It reads size, color and style from the instance's properties that share the edited property's
 * category and carry a JetObjectPropertyAttribute, and seeds the dialog with them. On OK it writes
 * the chosen size, color and styles back to those same properties. The edited value becomes the
 * converted face name, and a DevExpress PropertyGridControl provider is asked to retrieve its
 * fields afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.UserControls.PropertyGrid.JetUITyeEditor
{
    public class JetFontUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Gets a value indicating whether the editor supports painting a representation of a property's value.
        /// </summary>
        /// <param name="context">
        /// An ITypeDescriptorContext that can be used to gain additional context information.
        /// </param>
        /// <returns>The default implementation returns false.</returns>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information. </param>
        /// <returns>
        /// A UITypeEditorEditStyle value that indicates the style of editor used by EditValue. The
        /// default implementation returns Modal, which indicates that a modal window is shown, if
        /// the UITypeEditor indicates that it supports this editor style.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the GetEditStyle method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information. </param>
        /// <param name="provider">An IServiceProvider object through which the editor can request services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PropertyDescriptor pd = context.PropertyDescriptor;

            // Without a property descriptor there is no category to match siblings by, so the
            // value comes back unchanged. As on every exit of this method, null is replaced by a
            // new object.
            if (pd == null)
            {
                return value ?? new object();
            }

            PropertyJetStringListAttribute jetAttrib = (PropertyJetStringListAttribute)pd.Attributes[typeof(PropertyJetStringListAttribute)];

            // Properties without this attribute skip the dialog and fall through to return the
            // incoming value.
            if (jetAttrib != null)
            {
                Attribute[] attribs = new Attribute[] { new JetObjectPropertyAttribute(ObjectProperties.None) };
                // set property descriptor of instance to ObjectProperties.None
                ICustomTypeDescriptor targetTypeDescriptor = context.Instance as ICustomTypeDescriptor;

                // The sibling lookups enumerate the instance's properties through
                // ICustomTypeDescriptor, so an instance that does not implement it is left
                // untouched.
                if (targetTypeDescriptor == null)
                {
                    return value ?? new object();
                }

                targetTypeDescriptor.GetProperties(attribs);
                
                // get actual values for font size, color, bold, italic and underline
                GetFontAndColorFromObjectProperties(context, value, out Font font, out JetColor color);

                //invoke dialog
                FontDialog dialog = new FontDialog
                {
                    AllowScriptChange = false,
                    AllowVerticalFonts = false,
                    ShowColor = true,
                    MinSize = 2
                };

                // The color is null when the color property holds something other than a JetColor,
                // since it is read with an as cast; the dialog then keeps its own default color.
                if (color != null)
                {
                    dialog.Color = color.GetColor();
                }

                // font is never null here, because the lookup falls back to Arial at 10 points
                // when the face name cannot be turned into a font.
                dialog.Font = font;

                // On Cancel the sibling properties are not written and the original value is
                // returned.
                if (dialog.ShowDialog() == DialogResult.OK)
                {  
                    SetFontAndColorToObjectProperties(context, dialog.Font, dialog.Color, out value);
                    value = JetFontConverter.DoConvert(context, JVConvert.toString(value));

                    // The provider is only cast, so any other provider gets no refresh; a
                    // PropertyGridControl retrieves its fields, which lets it pick up the sibling
                    // properties written above.
                    PropertyGridControl grid = provider as PropertyGridControl;
                    grid?.RetrieveFields();
                }
            }

            return value ?? new object();
        }

        /// <summary>
        /// Writes the dialog's choices to every property of the instance that carries a
        /// JetObjectPropertyAttribute and lies in the edited property's category, choosing what to
        /// write by the attribute's kind. Kinds not listed, such as None, are left alone. value
        /// becomes the face name converted by JetFontConverter, or null when there is no
        /// descriptor, instance or ICustomTypeDescriptor.
        /// </summary>
        private void SetFontAndColorToObjectProperties(ITypeDescriptorContext context, Font font, Color color, out object value)
        {
            if (context.PropertyDescriptor == null || context.Instance == null)
            {
                value = null;
                return;
            }

            string cat = context.PropertyDescriptor.Category; 
            System.ComponentModel.ICustomTypeDescriptor targetTypeDescriptor = context.Instance as System.ComponentModel.ICustomTypeDescriptor;
            
            if (targetTypeDescriptor == null)
            {
                value = null;
                return;
            }

            PropertyDescriptorCollection properties = targetTypeDescriptor.GetProperties(null);

            foreach (PropertyDescriptor property in properties)
            {
                object attrib = property.Attributes[typeof(JetObjectPropertyAttribute)];

                if (attrib != null && property.Category == cat)
                {
                    switch (((JetObjectPropertyAttribute)attrib).eObjectProperties)
                    {
                        case ObjectProperties.FontSize:
                            // Convert.ToInt32 rounds to the nearest integer, with halves going to
                            // the even one: 9.75 points is stored as 10, and 10.5 as 10.
                            property.SetValue(context.Instance, Convert.ToInt32(font.SizeInPoints));
                            break;
                        case ObjectProperties.FontColors:
                            property.SetValue(context.Instance, new JetColor(color));
                            break;
                        case ObjectProperties.FontStyle_Bold:
                            property.SetValue(context.Instance, font.Bold);
                            break;
                        case  ObjectProperties.FontStyle_Underline:
                            property.SetValue(context.Instance, font.Underline);
                            break;
                        case ObjectProperties.FontStyle_Italic:
                            property.SetValue(context.Instance, font.Italic);
                            break;
                        case ObjectProperties.FontStyle_StrikeOut:
                            property.SetValue(context.Instance, font.Strikeout);
                            break;
                    }
                }
            }

            value = JetFontConverter.DoConvert(context, JVConvert.toString(font.Name));
        }

        /// <summary>
        /// Builds a Font and JetColor from the properties of one category. It starts from 10
        /// points, regular style and a new JetColor, which stay when no matching property supplies
        /// a value. Each matching bool property that is true adds its flag, so bold and italic both
        /// set give FontStyle.Bold | FontStyle.Italic. typeDesc itself is passed as the component
        /// to GetValue.
        /// </summary>
        public void GetFontAndColorFromObjectProperties(string category, ICustomTypeDescriptor typeDesc, object value, out Font font, out JetColor color)
        {
            PropertyDescriptorCollection properties = typeDesc.GetProperties(null);
            FontStyle style = FontStyle.Regular;
            double size = 10;

            color = new JetColor();

            foreach (PropertyDescriptor property in properties)
            {
                object attrib = property.Attributes[typeof(JetObjectPropertyAttribute)];

                if (attrib != null && property.Category == category)
                {
                    switch (((JetObjectPropertyAttribute)attrib).eObjectProperties)
                    {
                        case ObjectProperties.FontSize:
                            size = Convert.ToDouble(property.GetValue(typeDesc));
                            break;
                        case ObjectProperties.FontColors:
                            // The as cast leaves color null if the stored value is not a JetColor,
                            // which callers must allow for.
                            color = property.GetValue(typeDesc) as JetColor;
                            break;
                        case ObjectProperties.FontStyle_Bold:
                            if (Convert.ToBoolean(property.GetValue(typeDesc)))
                            {
                                style |= FontStyle.Bold;
                            }
                            break;
                        case ObjectProperties.FontStyle_Underline:
                            if (Convert.ToBoolean(property.GetValue(typeDesc)))
                            {
                                style |= FontStyle.Underline;
                            }
                            break;
                        case ObjectProperties.FontStyle_Italic:
                            if (Convert.ToBoolean(property.GetValue(typeDesc)))
                            {
                                style |= FontStyle.Italic;
                            }
                            break;
                        case ObjectProperties.FontStyle_StrikeOut:
                            if (Convert.ToBoolean(property.GetValue(typeDesc)))
                            {
                                style |= FontStyle.Strikeout;
                            }
                            break;
                    }
                }
            }

            // The face name is the part of the value before its first ';', so "Arial;12" gives
            // "Arial". A ';' at position 0 is not cut, and a null value becomes an empty string.
            string faceName = Convert.ToString(value);
            int pos = faceName.IndexOf(';');

            if (pos > 0)
            {
                faceName = faceName.Substring(0, pos);
            }

            // Any failure, such as a face name no installed family matches or an empty name,
            // yields Arial at 10 points regular, dropping the size and style read above.
            try
            {
                font = new Font(new FontFamily(faceName), (float)size, style);
            }
            catch(Exception)
            {
                //try to create the font with defaults
                font = new Font("Arial", 10, FontStyle.Regular);
                return;
            }
        }

        /// <summary>
        /// Takes the category and instance from the context and delegates to the overload above.
        /// EditValue calls it only after confirming the instance is an ICustomTypeDescriptor.
        /// Without a descriptor both outputs are null.
        /// </summary>
        public void GetFontAndColorFromObjectProperties(ITypeDescriptorContext context, object value, out Font font, out JetColor color)
        {
            if (context.PropertyDescriptor != null)
            {
                string cat = context.PropertyDescriptor.Category;
                System.ComponentModel.ICustomTypeDescriptor targetTypeDescriptor = context.Instance as System.ComponentModel.ICustomTypeDescriptor;
                GetFontAndColorFromObjectProperties(cat, targetTypeDescriptor, value, out font, out color);
            }
            else
            {
                font = null;
                color = null;
            }
        }
    }
}
