/*
 * Declares a setter and getter pair that passes configuration as a single string.
 */
using System;

namespace UFIDA.U8.Portal.Common.Core {
    public interface IPartConfigurable {
        void SetConfig(String config);
        String GetConfig();
    }
}
