/*
 * Tests a text element that shows an optional prefix joined to its text, takes its font, colour,
 * alignment, spacing, indent and image from an attached TextStyle, and raises PropertyChange for
 * its own setters and for edits to its current style. It also checks the designer conversion to an
 * InstanceDescriptor and the values it falls back to when no style or image index applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using Xunit;

namespace UIComponents.Tests
{
	public class TextElementTests
	{
		[Fact]
		public void ElementJoinsPrefixAndTextAndReportsChangesFromItselfAndItsStyle()
		{
			TextElement element = new TextElement("Room", "A1");
			Assert.Equal("Room: A1", element.ToString());
			List<string> changes = new List<string>();
			// Events from any other sender would be tagged "other"; none appear, so style edits
			// are reported with the element as sender.
			element.PropertyChange += delegate(object sender, TextElementPropertyChangeEventArgs e) { changes.Add((sender == element ? "" : "other ") + e.Property); };
			Bitmap picture = new Bitmap(4, 4);
			element.Prefix = "";
			Assert.Equal("A1", element.ToString());
			element.Text = "B2";
			element.Image = picture;
			// ImageIndex is reported as OtherProperty, not ImageProperty, in the list below.
			element.ImageIndex = 1;
			element.Visible = false;

			TextStyle style = new TextStyle();
			Font font = new Font(FontFamily.GenericSansSerif, 9);
			ImageSet images = new ImageSet();
			images.Images.AddRange(new Image[] { new Bitmap(2, 2), new Bitmap(3, 3) });
			// Attaching the style raises one StyleProperty and each of the next five style setters
			// raises another, six in all; setting the ImageSet raises ImageProperty, since index 1
			// now selects images.Images[1].
			element.TextStyle = style;
			style.Font = font;
			style.TextColor = Color.Red;
			style.HorzAlign = StringAlignment.Center;
			style.SpacingAdjustment = new Size(1, 2);
			style.Indent = 5;
			style.ImageSet = images;
			Assert.Same(font, element.Font);
			Assert.Equal(Color.Red, element.TextColor);
			Assert.Equal(StringAlignment.Center, element.HorzAlign);
			Assert.Equal(new Size(1, 2), element.SpacingAdjustment);
			Assert.Equal(5, element.Indent);
			Assert.Same(images.Images[1], element.Image);
			Assert.Equal(new string[] { "PrefixProperty", "TextProperty", "ImageProperty", "OtherProperty", "VisibleProperty", "StyleProperty",
				"StyleProperty", "StyleProperty", "StyleProperty", "StyleProperty", "StyleProperty", "ImageProperty" }, changes.ToArray());

			// Replacing the style detaches the old one, so later edits to it raise nothing.
			element.TextStyle = new TextStyle();
			changes.Clear();
			style.Indent = 6;
			Assert.Empty(changes);
		}

		[Fact]
		public void DesignerWritesTheElementAsItsPrefixTextAndImageConstructor()
		{
			Bitmap picture = new Bitmap(4, 4);
			TextElement element = new TextElement("Room", "A1", picture);
			InstanceDescriptor descriptor = (InstanceDescriptor)TypeDescriptor.GetConverter(element).ConvertTo(element, typeof(InstanceDescriptor));
			// The descriptor is not complete, so the designer still has to set the remaining
			// properties after the constructor runs.
			Assert.False(descriptor.IsComplete);
			TextElement copy = (TextElement)descriptor.Invoke();
			Assert.Equal("Room", copy.Prefix);
			Assert.Equal("A1", copy.Text);
			Assert.Same(picture, copy.Image);
		}

		[Fact]
		public void WithoutAStyleOrIndexTheElementFallsBack()
		{
			Bitmap picture = new Bitmap(4, 4);
			// With a null prefix the text stands alone, with no separator.
			ITextElement element = new TextElement(null, "A1", picture);
			Assert.Equal("A1", element.ToString());
			Assert.Null(element.Font);
			Assert.Equal(Color.Empty, element.TextColor);
			Assert.Equal(Color.Empty, element.BackColor);
			Assert.Equal(StringAlignment.Near, element.VertAlign);
			Assert.Same(picture, element.Image);
			TextStyle style = new TextStyle();
			// With no image index set, the element keeps its own image even once its style has an
			// ImageSet.
			style.ImageSet = new ImageSet();
			((TextElement)element).TextStyle = style;
			Assert.Same(picture, element.Image);
		}
	}
}
