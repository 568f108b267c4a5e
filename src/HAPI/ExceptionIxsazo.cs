namespace HAPI
{
  using System;
  using hcs_CSCallback;

  /// <summary>
  /// Base of the exceptions HAPI throws; the message comes from the engine's error name and
  /// description. The static helpers turn the engine's failure values into exceptions.
  /// </summary>
  public class ExceptionIxsazo : Exception
  {
    public ExceptionIxsazo() : base() {}

    public ExceptionIxsazo(string message) : base(message) {}

    /// <summary>
    /// The exception for an engine error code, with the engine's name and description as message.
    /// </summary>
    internal static ExceptionIxsazo hcs_FromError(hcs_HType.h_error_t code)
    {
      string message = hcs_CApi.hcs_C.UTF8ToString(hcs_CApi.hcs_C.h_error_name(code)) + ": " + hcs_CApi.hcs_C.UTF8ToString(hcs_CApi.hcs_C.h_error_description(code));
      if (code == hcs_HType.h_error_t.h_error_usage)
      {
        return new ExceptionUsage(message);
      }
      return new ExceptionIxsazo(message);
    }

    /// <summary>
    /// Throws the pending engine error; a failure value with no error set still throws.
    /// </summary>
    private static void hcs_ThrowPending()
    {
      ThrowException();
      throw new ExceptionIxsazo("The engine reported a failure");
    }

    internal static void ThrowException(hcs_HType.h_status_t status)
    {
      if (status != hcs_HType.h_status_t.h_error_none)
      {
        throw hcs_FromError((hcs_HType.h_error_t)status);
      }
    }

    /// <summary>
    /// Throws when the engine's error state is not none.
    /// </summary>
    internal static void ThrowException()
    {
      hcs_HType.h_error_t code = hcs_CApi.hcs_C.h_error_code();
      if (code != hcs_HType.h_error_t.h_error_none)
      {
        throw hcs_FromError(code);
      }
    }

    internal static void ThrowIfUnderZero(double value)
    {
      if (value < 0)
      {
        hcs_ThrowPending();
      }
    }

    internal static void ThrowIfUnderZero(long value)
    {
      if (value < 0)
      {
        hcs_ThrowPending();
      }
    }

    /// <summary>
    /// An unsigned result cannot be under zero, so the engine's error state is checked instead.
    /// </summary>
    internal static void ThrowIfUnderZero(ulong value)
    {
      ThrowException();
    }

    internal static unsafe void ThrowIfNull(void* pointer)
    {
      if (pointer == null)
      {
        hcs_ThrowPending();
      }
    }

    internal static void ThrowArgumentIsNull(object argument)
    {
      ThrowArgumentIsNull(argument == null);
    }

    internal static void ThrowArgumentIsNull(bool isNull)
    {
      if (isNull)
      {
        throw new ExceptionUsage("An argument is null");
      }
    }

    internal static void ThrowArgumentNotAlive(bool notAlive)
    {
      if (notAlive)
      {
        throw new ExceptionObjectNotAlive();
      }
    }

    /// <summary>
    /// A C boolean: negative is an error, zero false, anything else true.
    /// </summary>
    internal static bool CheckBoolean(int value)
    {
      ThrowIfUnderZero(value);
      return value != 0;
    }

    /// <summary>
    /// Copies an engine-owned string; a null string throws when the engine reports an error.
    /// </summary>
    internal static string CheckString(IntPtr s)
    {
      if (s == IntPtr.Zero)
      {
        ThrowException();
      }
      return hcs_CApi.hcs_C.UTF8ToString(s);
    }

    /// <summary>
    /// As CheckString, for a string the caller owns: it is freed after the copy.
    /// </summary>
    internal static string CheckStringAndFree(IntPtr s)
    {
      string result = CheckString(s);
      if (s != IntPtr.Zero)
      {
        hcs_CApi.hcs_C.hcs_free(s);
      }
      return result;
    }
  }

  /// <summary>
  /// A call was not valid: an engine usage error, or an argument the wrapper refuses.
  /// </summary>
  public class ExceptionUsage : ExceptionIxsazo
  {
    public ExceptionUsage() : base("Usage error") {}

    public ExceptionUsage(string message) : base(message) {}
  }

  /// <summary>
  /// The native object behind a wrapper has been deleted.
  /// </summary>
  public class ExceptionObjectNotAlive : ExceptionIxsazo
  {
    public ExceptionObjectNotAlive() : base("The object is no longer alive") {}
  }

  /// <summary>
  /// Messages of the wrapper's own checks.
  /// </summary>
  internal static class hcs_HAPIConstants
  {
    internal const string hcs_array_exceeds_table_length = "The range exceeds the length of the table or of the array";
    internal const string hcs_exception_index_is_out_of_bounds = "The index is out of bounds";
    internal const string hcs_size_mismatch = "The size of the array does not match the table";
  }
}
