/*
 * Exercises standalone security helpers directly. It covers parsing a semicolon-separated header
 * into fields, creating and calling types by name through reflection, the plug-in factory for each
 * authentication mode, and the escaped resource-argument XML kept by CustomError.
 */
using System;
using System.Text;
using selsaro.ElveTor.security.CommonLib;
using selsaro.ElveTor.securityAndCreditIdentity;
using UFIDA.U8.Framework.LoginPlugInterface;
using Xunit;

namespace Tests.Security
{
    public class SecurityTests
    {
        [Fact]
        public void RightServerHeadParsesASerial()
        {
            // Fields are split at ';' and the first again at "==", giving customer and SD serial.
            // Dog type 1 and deadline 30 are read as numbers.
            RightServerHead head = new RightServerHead("ACME==SD01;DOG42;1;alice;30;HW9");
            Assert.Equal(new object[] { "ACME", "SD01", "DOG42", 1, "alice", 30, "HW9" },
                new object[] { head.Customer, head.SDSerial, head.DogSerial, head.DogType, head.UserName, head.DeadlineNums, head.HardwareCode });

            // encoded: the hardware code falls back to the plain dog serial; the MAC address stays unset
            RightServerHead enc = new RightServerHead("ACME;DOG42;0;alice;5", true, false);
            Assert.Equal("DOG42", enc.HardwareCode);
            Assert.Null(enc.SDSerial);
            Assert.Null(enc.MACAddress);
            Assert.NotEqual("DOG42", enc.DogSerial);
            Assert.NotEqual("alice", enc.UserName);
            Assert.Equal("alice", new RightServerHead("ACME;DOG42;0;alice;5", false, false).UserName);
        }

        [Fact]
        public void InvokerCreatesAndCallsATypeByName()
        {
            DotnetMethodBindInvoker inv = new DotnetMethodBindInvoker();
            // The lower-case name still finds StringBuilder, so the type lookup ignores case.
            object sb = inv.NewInstance("system.text.stringbuilder");
            object[] args = { "ab" };
            // args goes by ref so the invoker can write back changed arguments. GetMemberInfo then
            // reads Length, which is 2 after appending "ab".
            inv.Invoke(sb, "Append", ref args, new System.Reflection.ParameterModifier());
            Assert.Equal(2, inv.GetMemberInfo(sb, "Length"));
            // The overload with parameter types picks the StringBuilder(string) constructor.
            object sized = inv.NewInstance("System.Text.StringBuilder", new[] { typeof(string) }, new object[] { "xyz" });
            Assert.Equal("xyz", sized.ToString());

            // Unknown types and methods raise a plain Exception whose message names the bad class
            // or method.
            Assert.Equal("Class:'No.Such' is invalid!", Assert.Throws<Exception>(() => inv.NewInstance("No.Such")).Message);
            object[] none = { 1 };
            Assert.Equal("methodname:'NoSuch' is invalid!", Assert.Throws<Exception>(() => inv.Invoke(sb, "NoSuch", ref none, new System.Reflection.ParameterModifier())).Message);
        }

        [Fact]
        public void CreateInstanceMakesAPlugInThatRefusesEachMode()
        {
            IdentityCertificateCreator creator = new IdentityCertificateCreator();
            // Static password mode gets no plug-in at all.
            Assert.Null(creator.CreateInstance(AuthenticationMode.STATICPASSWORD));
            Assert.NotEqual(LoginResult.LOGIN_OK, ((ICertDynamicPassword)creator.CreateInstance(AuthenticationMode.DYNAMICPASSWORD)).isUserValid("alice", "123456"));
            Assert.NotEqual(LoginResult.LOGIN_OK, ((ICertDynamicPassword)creator.CreateInstance(AuthenticationMode.ADDomain)).isUserValid("alice", "secret"));

            SignedDataContext signed = new SignedDataContext { SignData = "s", Cert = "c" };
            // CACERT with false yields the client side, whose signing does not succeed. Without
            // the flag it yields the server side, whose Validate returns a non-empty message.
            Assert.NotEqual(SignDataResult.SIGN_OK, ((ICertCAIdentityClient)creator.CreateInstance(AuthenticationMode.CACERT, false)).GetSignedData("alice", "1234", "p", ref signed));
            Assert.False(string.IsNullOrEmpty(((ICertCAIdentityServer)creator.CreateInstance(AuthenticationMode.CACERT)).Validate(signed)));
            Assert.False(((ICertCAIdentityZaldeRen)creator.CreateInstance(AuthenticationMode.ZaldeRen)).verify("src", "sig"));
        }

        [Fact]
        public void CustomErrorKeepsSeveralResourceArguments()
        {
            CustomError e = new CustomError("failed", "U8.AA.Err", new[] { "a", "b&c" });
            // Each argument becomes a resarg element with its text XML-escaped, so "b&c" is stored
            // as b&amp;c.
            Assert.Equal("<resarg key=\"a\" /><resarg key=\"b&amp;c\" />", e.ResourceArg);
            Assert.Equal("U8.AA.Err", e.ResourceID);
            // A null array gives an empty string.
            Assert.Equal("", new CustomError("failed", "U8.AA.Err", (Array)null).ResourceArg);
        }
    }
}
