using System;
using ArchestrA.Core;
using ArchestrA.MessageExchange;

namespace ArchestrA.RuntimeServices
{
	public class MxAttribute : IDisposable
	{
		IMxValue mxVal = new MxValue();
		IMxSupervisoryConnection connection;
		IPrimitiveRuntimeSite2 site;
		short quality;
		int referenceID;
		string reference;
		string mxStatusAttrReference;
		/// <summary>
		/// Static, so it is shared by every instance and changes enum conversion for all of them.
		/// </summary>
		static bool ordinalEnum;

		short mxStatusAttrId;
		int mxStatusAttrIndex;
		MxStatus readStatus;
		MxStatus writeStatus;

		/// <summary>
		/// Constructs an MxAttribute to be used for reading and writing an attribute value at runtime.
		/// </summary>
		/// <param name="reference">The reference path</param>
		/// <param name="mxStatusAttrReference"></param>
		/// <param name="id"></param>
		/// <param name="index"></param>
		/// <param name="site2">The PrimitiveRuntimeSite</param>
		public MxAttribute(string reference, string mxStatusAttrReference, short id, int index, IPrimitiveRuntimeSite2 site2)
		{
			this.site = site2;
			this.mxStatusAttrReference = mxStatusAttrReference;
			this.mxStatusAttrId = id;
			this.mxStatusAttrIndex = index;

			// The site must also implement IMxConnectionAccess or this cast throws.
			IMxConnectionAccess mxConnectionAccess = (IMxConnectionAccess)site2;
			object mxConnectionAsGeneric;
			mxConnectionAccess.GetMxConnection(out mxConnectionAsGeneric);

			// The connection has to be set before the auto-registration that follows.
			this.connection = (IMxSupervisoryConnection)mxConnectionAsGeneric;
			// Auto-register@
			ReferenceString = reference;
		}

		~MxAttribute()
		{
			Dispose();
		}

		/// <summary>
		/// Value that determines if the class uses Ordinals or strings to get/set enumerated dtat types. Defaulted to false.
		/// </summary>
		public static bool OrdinalEnum
		{
			get { return ordinalEnum; }
			set { ordinalEnum = value; }
		}

		/// <summary>
		/// Returns the default object or value type based on the MxDataType
		/// </summary>
		/// <param name="Type"></param>
		/// <returns></returns>
		public static object DefaultValue(MxDataType Type)
		{
			switch (Type)
			{
				case MxDataType.MxDataTypemxInteger:
					return 0;
				case MxDataType.MxDataTypemxFloat:
					return float.NaN;
				case MxDataType.MxDataTypemxString:
					return "";
				case MxDataType.MxDataTypemxStructure:
					return "";
				case MxDataType.MxDataTypemxBoolean:
					return false;
				case MxDataType.MxDataTypemxTime:
					return new DateTime(1900, 1, 1);
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns an MxValue based on the MxDataType
		/// </summary>
		/// <param name="MxType"></param>
		/// <returns></returns>
		public static MxValue DefaultMxValue(MxDataType MxType)
		{
			// Types that DefaultValue maps to null produce an empty MxValue.
			return MxAttribute.MxValueFromObject(MxAttribute.DefaultValue(MxType));
		}

		public static MxValue MxValueFromObject(object o)
		{
			// Null gives an empty value without logging a warning.
			if (o == null)
			{
				return new MxValue();
			}

			MxValue mxValue = new MxValue();
			Type mType = o.GetType();

			// Matching is by exact type, so a boxed enum or other unlisted type falls through to
			// the warning branch.
			if (mType == typeof(bool))
			{
				mxValue.PutBoolean((bool)o);
			}

			else if (o.GetType() == typeof(byte))
				mxValue.PutInteger(Convert.ToInt32((byte)o));
			else if (o.GetType() == typeof(char))
				mxValue.PutInteger(Convert.ToInt32((char)o));
			else if (o.GetType() == typeof(ushort))
				mxValue.PutInteger(Convert.ToInt32((ushort)o));
			else if (o.GetType() == typeof(short))
				mxValue.PutInteger(Convert.ToInt32((short)o));
			else if (o.GetType() == typeof(uint))
				mxValue.PutInteger((int)(uint)o);
			else if (o.GetType() == typeof(int))
				mxValue.PutInteger(Convert.ToInt32((int)o));

			else if (o.GetType() == typeof(float))
				mxValue.PutFloat((float)o);
			else if (o.GetType() == typeof(double))
				mxValue.PutDouble((double)o);
			else if (o.GetType() == typeof(string))
				mxValue.PutString((string)o);
			else if (o.GetType() == typeof(decimal))
				mxValue.PutDouble(Convert.ToDouble((decimal)o));
			else if (o.GetType() == typeof(Guid))
				mxValue.PutString(o.ToString());
			else if (o.GetType() == typeof(DateTime))
			{
				// ToFileTime converts local time to UTC and throws for values earlier than the
				// file-time epoch.
				ulong l = (ulong)((DateTime)o).ToFileTime();
				VBFILETIME ft;
				// Split the 64-bit file time into high and low 32-bit halves; the int casts keep
				// the raw bits.
				ft.HighDateTime = (int)(l >> 32);
				ft.LowDateTime = (int)(l & 0xffffffff);
				mxValue.PutTime(ref ft);
			}
			else if (o.GetType() == typeof(TimeSpan))
			{
				long l = ((TimeSpan)o).Ticks;
				VB_LARGE_INTEGER i;
				// Ticks are split the same way as file time, and the reader rebuilds them the same
				// way.
				i.HighPart = (int)(l >> 32);
				i.LowPart = (int)(l & 0xffffffff);
				mxValue.PutElapsedTime(ref i);
			}
			else
			{
				// Unsupported types give an empty value and a warning rather than an exception.
				mxValue.Empty();
				ElleLix.Diagnostics.Logger.LogWarning(String.Format("MxAttribute does not support the datatype: {0} of the supplied SQL object", o.GetType().FullName));
			}

			return mxValue;
		}

		/// <summary>
		/// Returns an object from an MxValue. If the MxValue is an array than it returns the MxValue as a string. Use this method
		/// if you don't know the return type
		/// </summary>
		/// <param name="mxVal"></param>
		/// <returns></returns>
		public static object ObjectFromMxValue(IMxValue mxVal)
		{
			short inDimensions;
			mxVal.GetDimensionCount(out inDimensions);
			// Arrays of any element type come back as a single string.
			if (inDimensions >= 1) return mxVal.GetString();

			return ObjectFromMxValueWithSpecifiedType(mxVal, mxVal.GetDataType());
		}

		/// <summary>
		/// Returns an object from an MxValue with the specified MxDataType. Use this method if you know what datatype the MxValue is
		/// </summary>
		/// <param name="mxVal"></param>
		/// <param name="mxDataType"></param>
		/// <returns></returns>
		public static object ObjectFromMxValueWithSpecifiedType(IMxValue mxVal, MxDataType mxDataType)
		{
			switch (mxDataType)
			{
				case MxDataType.MxDataTypemxBoolean:
					return mxVal.GetBoolean();
				// Whether an enum comes back as a string or an int depends on the static
				// OrdinalEnum.
				case MxDataType.MxDataTypemxEnum:
					// Default to strings
					if (OrdinalEnum == false)
						return mxVal.GetString();
					else
						return mxVal.GetInteger();
				case MxDataType.MxDataTypemxInteger:
					return mxVal.GetInteger();
				case MxDataType.MxDataTypemxFloat:
					return mxVal.GetFloat();
				case MxDataType.MxDataTypemxDouble:
					return mxVal.GetDouble();
				case MxDataType.MxDataTypemxString:
				case MxDataType.MxDataTypemxInternationalizedString:
				case MxDataType.MxDataTypemxStructure:
				case MxDataType.MxDataTypemxReference:
					return mxVal.GetString();
				case MxDataType.MxDataTypemxTime:
					VBFILETIME ft;
					mxVal.GetTime(out ft);
					// Cast the low half through uint so it is not sign-extended; a LowDateTime of
					// -1 then adds 0xFFFFFFFF instead of setting all 64 bits and wiping the high
					// half.
					long l = (((long)ft.HighDateTime) << 32) | ((uint)ft.LowDateTime);
					DateTime dtt = new DateTime(l);
					return dtt.AddYears(1600).ToLocalTime();
				case MxDataType.MxDataTypemxElapsedTime:
					VB_LARGE_INTEGER i = mxVal.GetElapsedTime();
					long j = (((long)i.HighPart) << 32) | ((uint)i.LowPart);
					return new TimeSpan(j);
				case MxDataType.MxDataTypemxEmpty:
					// Empty values come back as this marker string, not null.
					return "<Empty>";
				default:
					return "<Custom Structure>";
			}
		}

		/// <summary>
		/// Gets or sets the value of this attribute.
		/// </summary>
		public Object Value
		{
			get {
				mxVal = connection.SupervisoryGetAttribute(referenceID, out quality, out readStatus);

				// Any non-operational read returns null instead of a converted value.
				if (readStatus.Category != MxStatusCategory.MxCategoryOperational)
				{
					return null;
				}

				// This goes through the MxValue property, which reads again, so quality and
				// readStatus end up holding the second read's results.
				Object o = ObjectFromMxValue(MxValue);

				return o;
			}

			set
			{
				connection.SupervisorySetAttribute(referenceID, MxValueFromObject(value), out writeStatus);
				// The write status is stored in the site's status array; WriteStatus reads it back
				// from there, not from the field.
				this.site.PutMxStatusArrayItem(this.mxStatusAttrId, this.mxStatusAttrIndex, writeStatus);
			}
		}

		/// <summary>
		/// Gets or sets the reference path for this attribute.
		/// </summary>
		public string ReferenceString
		{
			get { return reference; }
			set
			{
				reference = value;
				// An ID of 0 means nothing is registered; any earlier registration is released
				// before registering again.
				if (referenceID != 0)
				{
					connection.SupervisoryUnregisterReference(referenceID);
					referenceID = 0;
				}

				MxReference mxRef = new MxReference();
				mxRef.FullReferenceString = reference;
				mxRef.Context = Tagname();

				// Write status is reported to the status attribute element, e.g. index 3 appends
				// "[3]".
				referenceID = connection.SupervisoryRegisterReference(mxRef, false, true, mxStatusAttrReference + "[" + mxStatusAttrIndex + "]");
				// Reset both statuses so nothing from the previous reference is reported for the
				// new one.
				this.readStatus.Category = MxStatusCategory.MxCategoryNotInitialized;
				this.writeStatus.Category = MxStatusCategory.MxCategoryNotInitialized;
			}
		}

		string Tagname()
		{
			//Build Tagname
			AttributeHandle handle = new AttributeHandle();
			handle.shPrimitiveId = 2;
			handle.shAttributeId = 100;
			handle.shPropertyId = 10; // Tagname
			MxValue tagName = new MxValue();
			site.GetAttribute(ref handle, tagName);
			return tagName.GetString();
		}

		/// <summary>
		/// Gets or sets the MxValue of this attribute.
		/// </summary>
		public MxValue MxValue
		{
			get {
				mxVal = connection.SupervisoryGetAttribute(referenceID, out quality, out readStatus);
				return (MxValue)mxVal;
			}
			set
			{
				connection.SupervisorySetAttribute(referenceID, value, out writeStatus);
				this.site.PutMxStatusArrayItem(this.mxStatusAttrId, this.mxStatusAttrIndex, writeStatus);
			}
		}

		/// <summary>
		/// Gets the Quality of the most recently read value for this attribute.
		/// </summary>
		public short Quality
		{
			get {
				mxVal = connection.SupervisoryGetAttribute(referenceID, out quality, out readStatus);
				return quality;
			}
		}
	
		/// <summary>
		/// Gets the ReadStatus of the most recently read value for this attribute.
		/// </summary>
		public MxStatus ReadStatus
		{
			get {
				mxVal = connection.SupervisoryGetAttribute(referenceID, out quality, out readStatus);
				return readStatus;
			}
		}

		/// <summary>
		/// Gets the WriteStatus of the most recently written value for this attribute.
		/// </summary>
		public MxStatus WriteStatus
		{
			get {
				writeStatus = site.GetMxStatusArrayItem(mxStatusAttrId, mxStatusAttrIndex);
				return writeStatus;
			}
		}

		/// <summary>
		/// Sets the Primitive Runtime Site to use.
		/// </summary>
		public IPrimitiveRuntimeSite2 Site
		{
			// Only the site changes; the connection obtained in the constructor stays in use.
			set { this.site = value; }
		}

		/// <summary>
		///Gets weather the last attempt to write to this attribute succeeded
		/// </summary>
		public bool WriteSucceeded
		{
			get {
				writeStatus = WriteStatus;
				// A Future category counts as success along with Operational.
				if (writeStatus.Category == MxStatusCategory.MxCategoryOperational || writeStatus.Category == MxStatusCategory.MxCategoryFuture) return true;
				return false;
			}
		}
		
		public void Dispose()
		{
			// Zeroing the ID makes repeated Dispose calls, including the finalizer's, unregister
			// only once.
			if (referenceID != 0)
			{
				connection.SupervisoryUnregisterReference(referenceID);
				referenceID = 0;
			}
			GC.SuppressFinalize(this);
		}
	}
}
