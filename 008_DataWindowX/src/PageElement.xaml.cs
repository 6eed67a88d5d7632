/*
 * Builds one printed page of a data grid by copying column identities from the window's on-screen
 * readings panel, then asking the backing object for each cell's text and colour. The constructor
 * skips the first ColumnOffset children, adds column panels until the page width is used up, and
 * fills every panel to a row count derived from the page height. Row 0 of each column becomes a
 * header, and later rows become text cells.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DataViewerPipelineCommon;

namespace DataWindowX {
	/// <summary>
	///     Interaction logic for PageElement.xaml
	/// </summary>
	internal partial class PageElement : UserControl {
		internal PageElement(int row, RevisedDataWindowBackingObject backer, RevisedDataWindow2 window, Size pageSize,
			int pageNumber, int Count, int ColumnOffset) {
			InitializeComponent();

			Header.Text = window.FormTitle;
			// The page number is shown one-based, so pageNumber 0 prints as "Page 1 of Count".
			Footer.Text = "Printed on " + DateTime.Now.ToLongDateString() + " at " +
			              TimeServices.FormatDateTime(DateTime.Now) + "   Page " + (pageNumber + 1) + " of " + Count;

			DataContext = backer;
			var width = 120;
			// For a page 1122 units high, this gives 56 - 8 = 48 rows per column, including the
			// header row.
			var height = (int)(pageSize.Height / 20.0) - 8;

			// This leading column uses tag 0 and takes up the first 120 units of width.
			MainPanel.Children.Add(new StackPanel { Tag = 0 });

			var skip = ColumnOffset;

			foreach (var child in window.MainReadings.Children) {
				// The skip counter also counts children that are not StackPanels.
				if (skip > 0) {
					skip--;
					continue;
				}

				if (!(child is StackPanel panel)) {
					continue;
				}

				MainPanel.Children.Add(new StackPanel { Tag = panel.Tag });
				width += 120;
				// The check runs after the add, so the column that crosses the limit is still
				// kept. For an 816-wide page the limit is 616, and the loop stops at 720 after
				// five data columns.
				if (width > pageSize.Width - 200) {
					break;
				}
			}

			foreach (var child in MainPanel.Children) {
				if (!(child is StackPanel panel)) {
					continue;
				}

				while (panel.Children.Count > height) {
					panel.Children.RemoveAt(panel.Children.Count - 1);
				}

				while (panel.Children.Count < height) {
					// The backing object is indexed by row position, then column tag, then the
					// kind of data wanted.
					if (panel.Children.Count == 0) {
						var block = new GridViewColumnHeader {
							Width = 120,
							Height = 20,
							Foreground = Brushes.Black,
							HorizontalAlignment = HorizontalAlignment.Center
						};

						var row1 = (int)panel.Tag;
						var text = (string)backer[panel.Children.Count, row1, RevisedDataWindowBackingObject.InformationRequested.text];
						block.Content = text;
						panel.Children.Add(block);
					} else {
						var block = new TextBlock { Width = 120, Height = 20, TextAlignment = TextAlignment.Center };
						var row1 = (int)panel.Tag;
						var text = (string)backer[panel.Children.Count, row1, RevisedDataWindowBackingObject.InformationRequested.text];
						block.Text = text;
						// The brush returned for backColour is applied as the text colour.
						if (backer[panel.Children.Count, row1, RevisedDataWindowBackingObject.InformationRequested.backColour] is Brush brush) {
							block.Foreground = brush;
						}

						// Empty cells get no border.
						if (!string.IsNullOrEmpty(block.Text)) {
							var rect = new Border
							{
								BorderBrush = Brushes.LightGray,
								BorderThickness = new Thickness(0, 0, 0.5, 0.5),
								Child = block
							};

							panel.Children.Add(rect);
						} else {
							panel.Children.Add(block);
						}
					}
				}
			}
		}
	}
}
