// Stand-in for the shared library's conversion of setting values to and from stored text. The
// setting's own serialization (SerializeAs with its type converter or XML) is used; a value that
// cannot make the round trip that way is kept in binary form.
using System;
using System.Configuration;
using Mars.Common.Logging;

namespace Mars.Common.Profiles
{
	internal static class SettingsValues
	{
		/// <summary>
		/// The stored form of a value, or null when the value cannot be stored at all.
		/// </summary>
		public static StoredValue Capture(SettingsProperty property, object value)
		{
			if (value == null)
				return new StoredValue(StoredValue.NullKind, null);

			try
			{
				var serialized = Serialize(property, value);
				var text = serialized as string;
				if (text != null)
				{
					var stored = new StoredValue(StoredValue.TextKind, text);
					object back;
					if (TryRestore(property, stored, out back, false) && back != null)
						return stored;
				}
				else if (serialized is byte[])
				{
					return new StoredValue(StoredValue.BinaryKind, Convert.ToBase64String((byte[])serialized));
				}
			}
			catch (Exception)
			{
				// Falls through to the binary form.
			}

			try
			{
				var bytes = Serialize(AsBinary(property), value) as byte[];
				if (bytes != null)
					return new StoredValue(StoredValue.BinaryKind, Convert.ToBase64String(bytes));
			}
			catch (Exception ex)
			{
				Log.Warn(string.Format("Setting {0} cannot be stored: {1}", property.Name, ex.Message));
			}
			return null;
		}

		/// <summary>
		/// The setting's default value; a default that cannot be read gives null, or the type's
		/// empty value for a value type.
		/// </summary>
		public static object DefaultOf(SettingsProperty property)
		{
			try
			{
				return new SettingsPropertyValue(property).PropertyValue;
			}
			catch (Exception)
			{
				var type = property.PropertyType;
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}

		public static bool TryRestore(SettingsProperty property, StoredValue stored, out object value)
		{
			return TryRestore(property, stored, out value, true);
		}

		private static bool TryRestore(SettingsProperty property, StoredValue stored, out object value, bool log)
		{
			value = null;
			try
			{
				switch (stored.Kind)
				{
					case StoredValue.NullKind:
						// Only a setting that can hold null takes a stored null.
						var type = property.PropertyType;
						return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
					case StoredValue.BinaryKind:
						value = Deserialize(AsBinary(property), Convert.FromBase64String(stored.Text ?? ""));
						return true;
					case StoredValue.TextKind:
						value = Deserialize(property, stored.Text);
						return value != null || !property.PropertyType.IsValueType;
				}
				if (log)
					Log.Warn(string.Format("Setting {0} has an unknown stored form '{1}'", property.Name, stored.Kind));
			}
			catch (Exception ex)
			{
				if (log)
					Log.Warn(string.Format("Setting {0} cannot be read back: {1}", property.Name, ex.Message));
			}
			return false;
		}

		private static object Serialize(SettingsProperty property, object value)
		{
			return new SettingsPropertyValue(property) { PropertyValue = value }.SerializedValue;
		}

		private static object Deserialize(SettingsProperty property, object serialized)
		{
			return new SettingsPropertyValue(property) { SerializedValue = serialized }.PropertyValue;
		}

		private static SettingsProperty AsBinary(SettingsProperty property)
		{
			return new SettingsProperty(property) { SerializeAs = SettingsSerializeAs.Binary };
		}
	}
}
