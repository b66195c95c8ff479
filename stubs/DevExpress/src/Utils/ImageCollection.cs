// Stand-in for the DevExpress UI library (Utils): a named list of images kept by a component.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection()
        {
        }

        public ImageCollection(IContainer container) : this()
        {
            container?.Add(this);
        }

        public Images Images { get; } = new Images();

        public Size ImageSize { get; set; } = new Size(16, 16);

        /// <summary>The images as a serializable whole, as a designer's resources keep them.</summary>
        public ImageCollectionStreamer ImageStream
        {
            get => new ImageCollectionStreamer(this);
            set
            {
                Images.Clear();
                if (value != null)
                    for (int i = 0; i < value.Images.Count; i++)
                        Images.Add(value.Images[i], value.Names[i]);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void InsertImage(Image image, string name)
        {
            Images.Add(image, name);
        }

        /// <summary>Puts <paramref name="image"/> at <paramref name="index"/>; the resource type only says where it came from.</summary>
        public void InsertImage(Image image, string name, Type resourceType, int index)
        {
            Images.Insert(Math.Max(0, Math.Min(index, Images.Count)), image, name);
        }

        /// <summary>The images as an ImageList, for the WinForms controls that show them.</summary>
        internal ImageList ToImageList()
        {
            var list = new ImageList { ImageSize = ImageSize, ColorDepth = ColorDepth.Depth32Bit };
            foreach (var image in Images.InnerList)
                list.Images.Add(image);
            return list;
        }
    }

    public class Images
    {
        internal readonly List<Image> InnerList = new List<Image>();
        private readonly List<string> names = new List<string>();

        public int Count => InnerList.Count;

        public Image this[int index] => InnerList[index];

        public Image this[string name]
        {
            get
            {
                int index = names.IndexOf(name);
                return index < 0 ? null : InnerList[index];
            }
        }

        internal IList<string> Names => names;

        public void Add(Image image)
        {
            Add(image, "");
        }

        public void Add(Image image, string name)
        {
            InnerList.Add(image);
            names.Add(name ?? "");
        }

        /// <summary>Names the image at <paramref name="index"/>; an index without an image is ignored.</summary>
        public void SetKeyName(int index, string name)
        {
            if (index >= 0 && index < names.Count)
                names[index] = name ?? "";
        }

        public void Insert(int index, Image image, string name)
        {
            InnerList.Insert(index, image);
            names.Insert(index, name ?? "");
        }

        public void Clear()
        {
            InnerList.Clear();
            names.Clear();
        }
    }

    [Serializable]
    public class ImageCollectionStreamer
    {
        internal readonly List<Image> Images = new List<Image>();
        internal readonly List<string> Names = new List<string>();

        public ImageCollectionStreamer(ImageCollection collection)
        {
            if (collection == null)
                return;
            Images.AddRange(collection.Images.InnerList);
            Names.AddRange(collection.Images.Names);
        }
    }
}
