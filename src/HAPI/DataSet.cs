/*
 * Wraps one data set held behind a pointer. Each constructor creates the object, either empty or
 * parsed from CSV text or a file. It then pairs the object with this wrapper in an hcs_HObject and
 * registers a back-pointer reference with a delete callback. Every other method gets the pointer
 * through hcs_myPointer, which throws ExceptionObjectNotAlive once the object is no longer alive.
 * It calls one h_ds_ function and passes the result through ExceptionIxsazo: negative counts
 * through ThrowIfUnderZero, status codes through ThrowException and strings through CheckString.
 */
namespace HAPI
{
	public class DataSet
	{
		internal hcs_CSCallback.hcs_HObject hcs_hobject;
		/// <summary>
		/// Every call on the data set gets its pointer here. It reads hcs_hobject, so it may only
		/// run after a constructor has assigned that field.
		/// </summary>
		unsafe internal void* hcs_myPointer()
		{
			unchecked
			{
				if (!this.hcs_hobject.hcs_IsAlive())
				{
					throw new ExceptionObjectNotAlive();
				}
				return this.hcs_hobject.hcs_GetCPointer();
			}
		}
		unsafe public DataSet()
		{
			unchecked
			{
				void* o = hcs_CApi.hcs_C.h_new_data_set();

				ExceptionIxsazo.ThrowIfNull(o);

				this.hcs_hobject = new hcs_CSCallback.hcs_HObject(this, o);
				// This must follow the assignment above, because hcs_myPointer reads hcs_hobject.
				// The reference created here is handed over with hcs_delete as its release
				// callback.
				hcs_CApi.hcs_C.h_ds_set_backpointer(hcs_myPointer(), hcs_CSCallback.hcs_Manager.hcs_NewRef(hcs_hobject), hcs_CSCallback.hcs_Manager.hcs_delete);
			}
		}
		unsafe public DataSet(string csvStringOrFileName, char separator, HAPI.ParseListener parseListener)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowArgumentIsNull(csvStringOrFileName);

				// The listener gets a temporary reference whose number is passed as the user
				// argument to hcs_error_handler. It is released right after parsing and before the
				// null check, so it is released whether or not parsing returned an object.
				int parseListener_ref = hcs_CSCallback.hcs_Manager.hcs_NewRef(new hcs_CSCallback.hcs_HObject(parseListener, null));
				bool useUTF16 = false;
				// The string is sent as UTF-16 only on Windows, and only when it contains no '\n'.
				// For example, "data.csv" on Windows takes the UTF-16 entry, while "a,b\n1,2", or
				// any string on another platform, is converted with UTF8 first.
				if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
				{
					useUTF16 = csvStringOrFileName.IndexOf('\n') < 0;
				}
				void* o = useUTF16 ?
					hcs_CApi.hcs_C.hcs_csv_parse_data_set_utf16(csvStringOrFileName, separator, hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref) :
					hcs_CApi.hcs_C.h_csv_parse_data_set(hcs_CApi.hcs_C.UTF8(csvStringOrFileName), separator, hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref);
				hcs_CSCallback.hcs_Manager.hcs_DeleteHObject(parseListener_ref);

				ExceptionIxsazo.ThrowIfNull(o);

				this.hcs_hobject = new hcs_CSCallback.hcs_HObject(this, o);
				hcs_CApi.hcs_C.h_ds_set_backpointer(hcs_myPointer(), hcs_CSCallback.hcs_Manager.hcs_NewRef(hcs_hobject), hcs_CSCallback.hcs_Manager.hcs_delete);
			}
		}
		public bool IsAlive()
		{
			unchecked
			{
				return hcs_hobject.hcs_IsAlive();
			}
		}
		unsafe public void Delete()
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_delete(hcs_myPointer()));
			}
		}
		public object GetUserData()
		{
			unchecked
			{
				return this.hcs_hobject.hcs_GetUserData();
			}
		}
		public void SetUserData(object data)
		{
			unchecked
			{
				this.hcs_hobject.hcs_SetUserData(data);
			}
		}
		unsafe public System.UInt64 GetNumberOfColumns()
		{
			unchecked
			{
				System.Int64 o = hcs_CApi.hcs_C.h_ds_get_number_of_columns(hcs_myPointer());

				// A negative result signals an error and throws here, before the cast; cast
				// unchecked, -1 would become 18446744073709551615.
				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
		unsafe public System.UInt64 GetNumberOfRows()
		{
			unchecked
			{
				System.Int64 o = hcs_CApi.hcs_C.h_ds_get_number_of_rows(hcs_myPointer());

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
		unsafe public System.UInt64 NewRow()
		{
			unchecked
			{
				System.Int64 o = hcs_CApi.hcs_C.h_ds_new_row(hcs_myPointer());

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
		unsafe public System.UInt64 NewColumn(string name)
		{
			unchecked
			{
				System.Int64 o = hcs_CApi.hcs_C.h_ds_new_column(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(name));

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
		unsafe public void MoveColumn(System.UInt64 column, System.UInt64 newColumn)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_move_column(hcs_myPointer(), hcs_TypePruner.prune(column), hcs_TypePruner.prune(newColumn)));
			}
		}
		unsafe public void MoveRow(System.UInt64 row, System.UInt64 newRow)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_move_row(hcs_myPointer(), hcs_TypePruner.prune(row), hcs_TypePruner.prune(newRow)));
			}
		}
		unsafe public void DeleteRow(System.UInt64 row)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_delete_row(hcs_myPointer(), hcs_TypePruner.prune(row)));
			}
		}
		unsafe public void DeleteColumn(System.UInt64 column)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_delete_column(hcs_myPointer(), hcs_TypePruner.prune(column)));
			}
		}
		unsafe public void SetDataItem(System.UInt64 row, System.UInt64 column, string data)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_set_data_item(hcs_myPointer(), hcs_TypePruner.prune(row), hcs_TypePruner.prune(column), hcs_CApi.hcs_C.UTF8(data)));
			}
		}
		unsafe public string GetDataItem(System.UInt64 row, System.UInt64 column)
		{
			unchecked
			{
				return ExceptionIxsazo.CheckString(hcs_CApi.hcs_C.h_ds_get_data_item(hcs_myPointer(), hcs_TypePruner.prune(row), hcs_TypePruner.prune(column)));
			}
		}
		unsafe public string GetColumnName(System.UInt64 column)
		{
			unchecked
			{
				return ExceptionIxsazo.CheckString(hcs_CApi.hcs_C.h_ds_get_column_name(hcs_myPointer(), hcs_TypePruner.prune(column)));
			}
		}
		unsafe public void SetColumnName(System.UInt64 column, string name)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_ds_set_column_name(hcs_myPointer(), hcs_TypePruner.prune(column), hcs_CApi.hcs_C.UTF8(name)));
			}
		}
		unsafe public void SaveAsCSV(string fileName, char delimiter)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowArgumentIsNull(fileName);

				// On Windows the .NET string goes to h_ds_save as it is; on other platforms it is
				// converted with UTF8 first.
				ExceptionIxsazo.ThrowException(
					System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) ?
					hcs_CApi.hcs_C.h_ds_save(hcs_myPointer(), fileName, delimiter) :
					hcs_CApi.hcs_C.h_ds_save(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), delimiter));
			}
		}
		unsafe public string ToCSVString(char delimiter)
		{
			unchecked
			{
				// Unlike GetDataItem and GetColumnName, which use CheckString, this result goes
				// through CheckStringAndFree.
				return ExceptionIxsazo.CheckStringAndFree(hcs_CApi.hcs_C.h_ds_to_csv_string(hcs_myPointer(), delimiter));
			}
		}
		unsafe public double[] ComputeIEMIntervals(System.UInt64 valueColumn, System.UInt64 classColumn)
		{
			unchecked
			{
				double* o = hcs_CApi.hcs_C.h_ds_compute_iem_intervals(hcs_myPointer(), hcs_TypePruner.prune(valueColumn), hcs_TypePruner.prune(classColumn), out System.UInt64 w);

				// The error check runs before the buffer is read. The array then gets w + 1
				// bounds, so w = 3 copies o[0] through o[3].
				ExceptionIxsazo.ThrowException();

				double[] bounds = new double[(w) + 1];
				for (System.UInt64 v = 0; v <= (w); v++)
				{
					bounds[v] = o[v];
				}
				// The buffer is freed only after the copy, and the returned array is a separate
				// managed copy of its values.
				hcs_CApi.hcs_C.hcs_free(o);
				return bounds;
			}
		}
	}
}
