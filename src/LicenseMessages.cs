using MELDADEX.APP.Resources;
using MELDADEX.Licensing;
using System;

/// <summary>
/// Lớp LicenseMessages triển khai giao diện ILicenseMessages để cung cấp các thông điệp liên quan đến giấy phép.
/// </summary>
class LicenseMessages : ILicenseMessages
{
    /// <summary>
    /// Định dạng thông điệp khi không thể khôi phục kết nối internet sau thời gian ân hạn.
    /// </summary>
    /// <param name="remaining">Thời gian còn lại, kiểu TimeSpan</param>
    /// <returns>Thông điệp liên quan đến việc không thể khôi phục kết nối internet sau thời gian ân hạn và số giờ đã bị khoá</returns>
    public string FormatCannotRestoreInternetInGrace(TimeSpan remaining)
    {
        // Negative time left is shown as 0 hours, and any part of an hour rounds up, so the text
        // never understates the wait. For example 1.2 hours shows as 2, 0.01 hours as 1, and
        // exactly zero as 0.
        int hours = remaining < TimeSpan.Zero ? 0 : (int)Math.Ceiling(remaining.TotalHours);
        // The resource text gets the whole hour count as its only format argument, so its
        // placeholders must stop at {0}.
        return string.Format(AppResource.License_Cannot_Restore_Internet_In_Grace_Period_Msg, hours);
    }
    /// <summary>
    /// Thông điệp khi không thể khởi động offline sau thời gian ân hạn chưa được khởi tạo.
    /// </summary>
    public string CannotStartOfflineNotInitialized => AppResource.License_Cannot_Start_Offline_Grace_Not_Initialized;

    /// <summary>
    /// Thông điệp khi không thể khởi động offline sau thời gian ân hạn đã hết hạn.
    /// </summary>
    public string CannotStartOfflineGraceExpired => AppResource.License_Cannot_Start_Offline_Grace_Expired;

    /// <summary>
    /// Thông điệp khi không thể khôi phục kết nối internet sau thời gian ân hạn.
    /// </summary>
    public string CannotRestoreInternetAfterGrace => AppResource.License_Cannot_Restore_Internet_After_Grace_Period_Msg;

    /// <summary>
    /// Tiêu đề thông điệp về giấy phép.
    /// </summary>
    public string MessageTitle => AppResource.License_Message_Title;
    /// <summary>
    /// Thông điệp khi vượt quá số người dùng cho phép cùng lúc.
    /// </summary>
    public string MaxSimultaneousUsersExceeded => AppResource.License_Exceeded_The_Max_Simultaneous_User;
}
