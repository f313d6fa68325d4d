/*
 * Holds one preference as strings: key, value, default, a type name and an internal flag. Typed
 * constructors format the value with the invariant culture, set the default to that type's zero
 * value and record the type name, such as "System.Int32" for int. The typed accessors parse the
 * stored string back and are excluded from XML serialization, so only the string properties are
 * written. Reset copies the default back into the value.
 */
using System;
using System.Xml.Serialization;

namespace ZalriDor.TimeMorph.Preferences
{
	/// <summary>
	/// PrefsWriter Item
	/// </summary>
	[Serializable()]
	public class PrefsItem
	{
		#region Constructors
		/// <summary>
		/// XML serialization needs this parameterless constructor, which gives an empty key and
		/// value.
		/// </summary>
		public PrefsItem() : this( string.Empty, string.Empty )
		{
		}

		public PrefsItem( string key, string val )
		{
			string defValue = string.Empty;

			_key = key;
			_value = val;
			_default = defValue;
			_internal = false;
			_type = typeof(string).ToString();
		}

		/// <summary>
		/// Uses the PrefKey's ToString as the key string.
		/// </summary>
		public PrefsItem( PrefKey key, string val ) : this( key.ToString(), val )
		{

		}

		public PrefsItem( string key, int val )
		{
			int defValue = 0;
			System.IFormatProvider cult = System.Globalization.CultureInfo.InvariantCulture;

			_key = key;
			_value = val.ToString( cult );
			_default = defValue.ToString( cult );
			_internal = false;
			_type = typeof(int).ToString();
		}

		public PrefsItem( PrefKey key, int val ) : this( key.ToString(), val )
		{

		}

		public PrefsItem( string key, bool val )
		{
			bool defValue = false;
			System.IFormatProvider cult = System.Globalization.CultureInfo.InvariantCulture;

			_key = key;
			_value = val.ToString( cult );
			_default = defValue.ToString( cult );
			_internal = false;
			_type = typeof(bool).ToString();
		}

		public PrefsItem( PrefKey key, bool val ) : this( key.ToString(), val )
		{

		}

		public PrefsItem( string key, double val )
		{
			double defValue = 0.0;
			System.IFormatProvider cult = System.Globalization.CultureInfo.InvariantCulture;

			_key = key;
			_value = val.ToString( cult );
			_default = defValue.ToString( cult );
			_internal = false;
			_type = typeof(double).ToString();
		}

		public PrefsItem( PrefKey key, double val ) : this( key.ToString(), val )
		{

		}

		#endregion // constructors

		#region Accessors
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		[XmlIgnore()]
		public int IntValue
		{
			get
			{
				int returnvalue;
				// An empty value returns 0, and so does any string Convert.ToInt32 rejects, such
				// as "abc" or a number beyond the int range.
				if( _value != string.Empty )
				{
					try
					{
						// Parsed with the current culture, while the int constructor formats with
						// the invariant culture.
						returnvalue = Convert.ToInt32( _value );
					}
					catch
					{
						returnvalue = 0;
					}
				}
				else
					return 0;

				return returnvalue;
			}
			// Formats with the current culture, unlike the int constructor.
			set { _value = value.ToString(); }
		}

		[XmlIgnore()]
		public bool BoolValue
		{
			get
			{
				bool returnvalue;
				if( _value != string.Empty )
				{
					try
					{
						// Accepts "True" or "False" in any case, matching what the bool
						// constructor writes; anything else reads as false.
						returnvalue = Convert.ToBoolean( _value );
					}
					catch
					{
						returnvalue = false;
					}
				}
				else
					return false;

				return returnvalue;
			}
			set { _value = value.ToString(); }
		}

		[XmlIgnore()]
		public double DoubleValue
		{
			get
			{
				System.IFormatProvider cult = System.Globalization.CultureInfo.InvariantCulture;
				double returnValue;
				if( _value != string.Empty )
				{
					try
					{
						// Parsed with the invariant culture, so "2.5" reads as 2.5 whatever the
						// machine's culture.
						returnValue = Convert.ToDouble( _value, cult );
					}
					catch
					{
						returnValue = 0.0f;
					}
				}
				else
					return 0.0f;

				return returnValue;
			}
			set
			{
				System.IFormatProvider cult = System.Globalization.CultureInfo.InvariantCulture;
				_value = value.ToString( cult );
			}
		}

		public string Default
		{
			get { return _default; }
			set { _default = value; }
		}

		public bool Internal
		{
			get { return _internal; }
			set { _internal = value; }
		}

		public string ValueType
		{
			get { return _type; }
			set { _type = value; }
		}
		#endregion // Accessors

		#region "Public methods"

		public void SetDefault( object def )
		{
			// For a boxed double, ToString uses the current culture, not the invariant one the
			// constructors use.
			_default = def.ToString();
		}

		public void Reset()
		{
			// For an item built by the string constructor the default is empty, so Reset leaves an
			// empty value and the typed getters then return 0 or false.
			_value = _default;
		}

		#endregion // public methods

		#region "Private data members"
		private string _key;
		private bool _internal;
		private string _value;
		private string _default;
		private string _type;
		#endregion // Private data members
	}
}
