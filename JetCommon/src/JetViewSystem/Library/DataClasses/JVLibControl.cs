/*
 * Library leaf that stores a control's data as text and its picture as PNG bytes. Cloning goes
 * through the base class, which calls the CopyMembersFrom override here to copy the user type,
 * picture bytes and a fresh control-data buffer. UserType stays in step with the default keywords,
 * and Picture is decoded from PictureData on every read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using Solnolia.Common.JetViewSystem.Library.Xml;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    [Description("Control")]
    public sealed class JVLibControl : JVLibComponent
    {
        private string _userType;
	    public override int CountJvsObjects(int maxDataObjects)
	    {
		    // The parser counts the objects in the control text, with the limit passed through and
		    // the control's own root object included.
		    return JvsDataXmlParser.CountJvsObjects(ControlData, maxDataObjects, addRootObject: true);
	    }

	    internal override void Clear()
	    {
			base.Clear();
		    _controlData = new StringBuilder();
		    PictureData = null;
	    }

	    internal override bool CopyMembersFrom(JVLibComponent other)
	    {
			lock (Gate)
			{
				if (!base.CopyMembersFrom(other))
					return false;

				// If other is not a control, only the base members are copied and the call still
				// returns true.
				if (other is JVLibControl otherControl)
				{
					UserType = otherControl.UserType;
					PictureData = otherControl.PictureData;
					// A new builder keeps the two controls from sharing text; PictureData is
					// assigned by reference, so both share one byte array.
					_controlData = new StringBuilder(otherControl.ControlData);
				}
				return true;
			}
		}

	    /// <summary>
        /// User-Data Type - application specific data type / class name
        /// </summary>
        public string UserType
        {
            get
            {
				return _userType;
            }
            set
            {
				lock(Gate)
				{
					if(!string.Equals(_userType, value))
					{
						// The old type is removed before the new one is added; null becomes an
						// empty string and adds no keyword.
						_defaultKeywords.Remove(_userType);
						IsModified = true;

						if(value == null)
							_userType = string.Empty;
						else
						{
							_defaultKeywords.Add(value);
							_userType = value;
						}
					}
				}
            }
        }

        private StringBuilder _controlData = new StringBuilder();
        /// <summary>
        /// User-Data as string or byte array
        /// </summary>
        public string ControlData
        {
            get
            {
				return _controlData.ToString();
            }
            set
            {
				lock(Gate)
				{
					// When the value is null, Append adds nothing, so the data becomes empty.
					if(!_controlData.ToString().Equals(value))
					{
						_controlData.Clear();
						_controlData.Append(value);
						IsModified = true;
					}
				}
            }
        }

        public byte[] PictureData { get; set; }

        /// <summary>
        /// Picture that is shown in the navigation tree or Bitmap is loaded.
        /// </summary>
        public override Image Picture
        {
            get
            {
				// A null or empty PictureData gives null.
				lock(Gate)
					return CreatePicture(PictureData);
            }
        }

        private static Image CreatePicture(byte[] byteArr)
        {
            if (byteArr == null || byteArr.Length < 1)
                return null;

            // The stream is not disposed because GDI+ needs it open for the image's lifetime.
            MemoryStream stream = new MemoryStream(byteArr);
            return Image.FromStream(stream);
        }

        public static byte[] GetPictureData(Image image)
        {
            if (image == null)
                return null;

            using (MemoryStream stream = new MemoryStream())
            {
                using (Image tempImage = (Image)image.Clone())
                {
                    tempImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }
    }
}
