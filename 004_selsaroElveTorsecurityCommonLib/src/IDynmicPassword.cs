namespace selsaro.ElveTor.security.CommonLib
{
    /// <summary>
    /// Contract for a dynamic-password verifier. Login and password change return the codes below.
    /// </summary>
    public interface ICertDynamicPassword
    {
        LoginResult isUserValid(string UserId, string PWD);
        ChangePwdResult ChangeUserPassword(string UserId, string NewPassword, string OldPassword);
        void Clear(string UserId);
    }

    /// <summary>
    /// Values are set explicitly, so adding or reordering members keeps existing codes unchanged.
    /// </summary>
    public enum LoginResult
    {
        /// <summary>
        /// 成功登陆
        /// </summary>
        LOGIN_OK = 0,

        /// <summary>
        /// 用户不存在
        /// </summary>
        LOGIN_USER_DOESNT_EXIST = 1,

        /// <summary>
        /// 用户帐户无效，可能是未激活或过期或是禁用
        /// </summary>
        LOGIN_USER_ACCOUNT_INACTIVE = 2,

        LOGIN_USER_PASSWORD_WRONG = 3,


        LOGIN_USER_UNBIND_SN = 4,

        /// <summary>
        /// SN号或动态口令错
        /// </summary>
        LOGIN_USER_SN_WRONG = 5,

        /// <summary>
        /// 帐户被锁，是系统动态建立的，不是人为设置
        /// </summary>
        LOGIN_USER_ACCOUNT_LOCKED = 6,

        /// <summary>
        /// 未知的错误
        /// </summary>
        LOGIN_ERROR_UNKNOWN = 7,

        /// <summary>
        /// 上级帐户参数文件不存在
        /// </summary>
        LOGIN_FILE_DOESNT_EXIST = 8
    }

    /// <summary>
    /// Zero means success, as in LoginResult. Every other value names a failure.
    /// </summary>
    public enum ChangePwdResult
    {
        /// <summary>
        /// 成功更新密码
        /// </summary>
        CHANGEPWD_OK = 0,

        /// <summary>
        /// 用户不存在
        /// </summary>
        CHANGEPWD_USER_DOESNT_EXIST = 1,

        /// <summary>
        /// 原有密码错误
        /// </summary>
        CHANGEPWD_USER_PASSWORD_WRONG = 2,

        /// <summary>
        /// 新密码和原有密码相同，没有必要更改
        /// </summary>
        CHANGEPWD_USER_PASSWORD_UNCHANGED = 3,

        /// <summary>
        /// 未知的错误
        /// </summary>
        CHANGEPWD_ERROR_UNKNOWN = 4
    }

}
