/*
 * Lets the Windows Forms designer serializer turn an IconPanelItem into code. It reports
 * InstanceDescriptor as a supported conversion target and describes each item as a call to
 * IconPanelItem's parameterless constructor. All other conversions go to the base TypeConverter.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;
using System.Globalization;

#endregion

namespace UIComponents.Designers
{
	public class IconPanelItemTypeConverter : TypeConverter
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public IconPanelItemTypeConverter() { }

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is IconPanelItem)
			{
				IconPanelItem item = (IconPanelItem)value;

				ConstructorInfo info = typeof(IconPanelItem).GetConstructor(new Type[] { });
				// Passing false for isComplete marks the constructor call as a partial
				// description, so the serializer writes the item's other properties as separate
				// statements. If GetConstructor finds no public parameterless constructor, control
				// falls through to the base conversion.
				if (info != null)
					return new InstanceDescriptor(info, new object[] { }, false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
