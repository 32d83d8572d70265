#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;
using System.Globalization;

#endregion

namespace UIComponents.Designers
{
	/// <summary>
	/// Lets the form designer write a TextElement as a call of its (prefix, text, image)
	/// constructor, since TextElement hides those three from designer serialization.
	/// </summary>
	public class TextElementTypeConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is TextElement)
			{
				TextElement element = (TextElement)value;
				ConstructorInfo info = typeof(TextElement).GetConstructor(new Type[] { typeof(string), typeof(string), typeof(Image) });
				// Not complete: the designer still writes ImageIndex, TextStyle and Visible.
				return new InstanceDescriptor(info, new object[] { element.Prefix, element.Text, element.CustomImage }, false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
