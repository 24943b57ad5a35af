/*
 * Converts between string and FileSystemArgument for TypeDescriptor-based parsing. A string
 * becomes a new argument that keeps its raw text, and converting back yields the normalized Path
 * through ToString. Other source or target types go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Mars.inPhoto.Core.Cli
{
	public class FileSystemArgumentConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof (string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof (string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return new FileSystemArgument(value as string);
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The cast throws if value is not a FileSystemArgument.
			if (destinationType == typeof (string))
				return ((FileSystemArgument) value).ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
