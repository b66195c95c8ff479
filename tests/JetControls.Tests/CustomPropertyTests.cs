using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.ColorMap;
using Solnolia.Controls.UserControls.ColorPalette;
using Solnolia.Controls.UserControls.CustomProperty;
using Solnolia.Controls.UserControls.CustomProperty.Image;
using Solnolia.Controls.UserControls.CustomProperty.SVG;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceView.Dialogs;
using Solnolia.JVWorkspaceView.ResourceView;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class CustomPropertyTests
    {
        private readonly Host host;

        public CustomPropertyTests(Host host) { this.host = host; }

        private static string Map(string color) => string.Join("|", Enumerable.Repeat(color, 256));

        // The editors the host opens for custom properties: text, image and SVG lists shown, moved up and given back,
        // a colour map switched between its colour types, a palette read back, a colour picked in the colour dialog.
        [Fact]
        public void CustomPropertyEditors_EditListsColourMapPaletteAndColour()
        {
            using (var form = new Form())
            {
                var list = new UCEditCustomProperty();
                var map = new ColorMapEditor();
                var palette = new ColorPaletteEditor();
                form.Controls.AddRange(new Control[] { list, map, palette });
                map.SetColorTypeSelection("2-Colors\n16-Colors\n256-Colors", "16-Colors");
                map.SetMappingMonochrome(Map("#FFFFFF"));
                map.SetMapping16Colors(Map("#FF0000"));
                map.SetMapping256Colors(Map("#00FF00"));
                form.Show();

                foreach (ResourceType type in new[] { ResourceType.TEXTLIST, ResourceType.IMAGELIST, ResourceType.SVGLIST })
                {
                    list.Initialize("a.svg\nb.svg", "", type);
                    Assert.Equal("a.svg\nb.svg", list.GetResult());
                    var grid = Host.Find<DevExpress.XtraGrid.GridControl>(list, g => g.Visible);
                    ((DevExpress.XtraGrid.Views.Base.ColumnView)grid.MainView).FocusedRowHandle = 1;
                    grid.EmbeddedNavigator.Buttons.DoClick(grid.EmbeddedNavigator.Buttons.CustomButtons[0]);
                    Assert.Equal("b.svg\na.svg", list.GetResult());
                }

                // Leaving the 16-colour map keeps it in its own slot; the 256-colour map stays as it was.
                Host.Find<ComboBox>(map).SelectedItem = "2-Colors";
                Assert.Equal("2-Colors", map.GetColorType());
                Assert.Equal(Map("#FF0000"), map.GetMapping16Colors());
                Assert.Equal(Map("#00FF00"), map.GetMapping256Colors());

                palette.SetColorPalette("#80FF0010|#FF00FF00|bad");
                Assert.Equal("#80FF0010|#FF00FF00", palette.GetColorPalette());
            }
            using (var dialog = new JetColorDialog { Colors = new List<Color> { Color.Black, Color.Lime }, SelectedColor = Color.Black })
            {
                dialog.Show();
                Host.Find<Button>(dialog, b => b.BackColor.ToArgb() == Color.Lime.ToArgb()).PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal(Color.Lime.ToArgb(), dialog.SelectedColor.ToArgb());
            }

            // The list editors of a resource grid's empty list cells: each opens on the cell; two texts given to the
            // text list go into the cell and the saved resource; the first one opens again after the others took its place.
            var add = new Timer { Interval = 50 };
            add.Tick += (s, e) =>
            {
                var d = Application.OpenForms.OfType<DlgAddResource>().FirstOrDefault(f => f.Visible);
                if (d == null)
                    return;
                add.Dispose();
                d.Controls.OfType<TextBox>().Single().Text = "Lists.jrc";
                d.AcceptButton.PerformClick();
            };
            add.Start();
            host.Window.Controller.OnCommand(host.Window.WorkspaceView, host.Stx, "AddResource");
            var lists = host.Stx.ResourcesFolderItem.Items.OfType<JVResourceItem>().Single(r => Path.GetFileName(r.ItemPath) == "Lists.jrc");
            host.Window.Controller.OnCommand(host.Window.WorkspaceView, lists, "Open");
            var resourceGrid = host.Window.Controls.Find(lists.ItemPath, true).Single().Controls.OfType<ResourceGrid>().Single();
            var view = (GridView)typeof(ResourceGrid).GetField("_resourceGridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(resourceGrid);
            view.FocusedColumn = view.Columns["English"];
            foreach (ResourceType type in new[] { ResourceType.IMAGELIST, ResourceType.SVGLIST, ResourceType.TEXTLIST })
            {
                view.AddNewRow();
                view.SetRowCellValue(view.FocusedRowHandle, view.Columns[ResXML.TYPE], type);
                view.ShowEditor();
                var edit = (PopupContainerEdit)view.ActiveEditor;
                edit.ShowPopup();
                var list = (IUCEditCustomProperty)edit.Properties.PopupControl.Controls[0];
                Assert.Equal("", list.Result);
                if (type == ResourceType.TEXTLIST)
                {
                    var texts = (GridView)Host.Find<DevExpress.XtraGrid.GridControl>((Control)list).MainView;
                    texts.SetRowCellValue(0, texts.Columns[0], "Start");
                    texts.GridControl.EmbeddedNavigator.Buttons.DoClick(texts.GridControl.EmbeddedNavigator.Buttons.Append);
                    texts.SetRowCellValue(1, texts.Columns[0], "Stop");
                }
                edit.ClosePopup();
                view.CloseEditor();
            }
            view.FocusedRowHandle = 0;
            view.ShowEditor();
            var again = (PopupContainerEdit)view.ActiveEditor;
            again.ShowPopup();
            Assert.True(again.IsPopupOpen);
            again.ClosePopup();
            view.CloseEditor();
            Assert.True(host.Stx.Save(true, true, false));
            Assert.Matches("Start\\r?\\nStop", File.ReadAllText(lists.ItemPath));
        }

        // An image property without a path: Ctrl+C in its empty path box is no error, and a read-only one keeps the
        // path box and its browse button locked.
        [Fact]
        public void ImageEditor_EmptyReadOnlyPath()
        {
            using (var form = new Form())
            {
                var image = new UCEditImage();
                form.Controls.Add(image);
                form.Show();
                image.Init("", true, false, System.Guid.Empty);
                var path = Host.Find<ButtonEdit>(image);
                Assert.True(path.Properties.ReadOnly);
                Assert.False(path.Properties.Buttons[0].Enabled);
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(path, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
            }
        }

        // An SVG or image property without a value (null), read-only, opened in the editor that last showed another
        // path: the path box is emptied and locked with its browse button (it kept the old path and stayed editable).
        [Fact]
        public void PathEditors_NullReadOnlyValue()
        {
            using (var form = new Form())
            {
                var svg = new UCEditSvg();
                var image = new UCEditImage();
                form.Controls.AddRange(new Control[] { svg, image });
                form.Show();
                foreach (IUCEditCustomProperty editor in new IUCEditCustomProperty[] { svg, image })
                {
                    editor.Init("Old.svg", false, false, System.Guid.Empty);
                    editor.Init(null, true, false, System.Guid.Empty);
                    var path = Host.Find<ButtonEdit>((Control)editor);
                    Assert.Equal("", path.Text);
                    Assert.True(path.Properties.ReadOnly);
                    Assert.False(path.Properties.Buttons[0].Enabled);
                }
            }
        }
    }
}
