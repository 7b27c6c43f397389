/*
 * Declares a getter and setter pair that passes an extension as a single string.
 */
using System;

namespace UFIDA.U8.Portal.Common.Core {
    public interface IPartExtensible {
        String GetExtension();
        void SetExtension(String extension);
    }
}
