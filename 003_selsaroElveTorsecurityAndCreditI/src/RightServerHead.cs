using System;
#if !SILVERLIGHT
using System.ServiceModel.Channels;
#endif

namespace selsaro.ElveTor.securityAndCreditIdentity
{
    public class RightServerHead
    {
        private string m_DogSerial;
        private int m_DogType;
        private string m_UserName;
        private string m_Customer;
        private string m_SDSerial;
        private string m_HardwareCode;
        private string m_MACAddress;
        private int m_DeadlineNums;
        private static string m_ActivatedHardwareCode = null;


        public RightServerHead(string rightSerialNum)
        {
            ParseRightSerialNum(rightSerialNum);
        }
        private void ParseRightSerialNum(string rightSerialNum)
        {
            string[] rightArr = rightSerialNum.Split(';');
            for (int i = 0; i < rightArr.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        this.Customer = rightArr[0];
                        string[] cusSplit = this.Customer.Split(new string[] { "==" }, StringSplitOptions.None);
                        if (cusSplit.Length > 1)
                        {
                            this.Customer = cusSplit[0];
                            this.SDSerial = cusSplit[1];
                        }
                        break;
                    case 1:
                        this.DogSerial = rightArr[1];
                        break;
                    case 2:
                        this.DogType = int.Parse(rightArr[2]);
                        break;
                    case 3:
                        this.UserName = rightArr[3];
                        break;
                    case 4:
                        this.DeadlineNums = int.Parse(rightArr[4]);
                        break;
                    case 5:
                        this.HardwareCode = rightArr[5];
                        break;
                }
            }
        }
        public RightServerHead(string rightSerialNum, bool encrypt)
            : this(rightSerialNum)
        {
            this.MACAddress = U8RegisterSiteInfo.strEncodeU8R(this.MACAddress);
            this.Customer = U8RegisterSiteInfo.strEncodeU8R(this.Customer);
            this.UserName = U8RegisterSiteInfo.strEncodeU8R(this.UserName);
            if (string.IsNullOrEmpty(HardwareCode))
            {
                if (!string.IsNullOrEmpty(m_ActivatedHardwareCode))
                    this.HardwareCode = m_ActivatedHardwareCode;
                else
                    this.HardwareCode = this.DogSerial;
            }

            this.DogSerial = U8RegisterSiteInfo.strEncodeU8R(this.DogSerial);

        }

        public RightServerHead(string rightSerialNum, bool encrypt, bool isOnlyParse)
        {
            ParseRightSerialNum(rightSerialNum);

            if (encrypt)
            {
                this.MACAddress = U8RegisterSiteInfo.strEncodeU8R(this.MACAddress);
                this.Customer = U8RegisterSiteInfo.strEncodeU8R(this.Customer);
                this.UserName = U8RegisterSiteInfo.strEncodeU8R(this.UserName);
                if (string.IsNullOrEmpty(HardwareCode))
                {
                    if (!string.IsNullOrEmpty(m_ActivatedHardwareCode))
                        this.HardwareCode = m_ActivatedHardwareCode;
                    else
                        this.HardwareCode = this.DogSerial;
                }

                this.DogSerial = U8RegisterSiteInfo.strEncodeU8R(this.DogSerial);
            }

        }
        /// <summary>
        /// 0 SoftKey 1 HardKey
        /// </summary>
        public int DogType
        {
            get { return m_DogType; }
            set { m_DogType = value; }
        }
        public string DogSerial
        {
            get { return m_DogSerial; }
            set { m_DogSerial = value; }
        }
        /// <summary>
        /// 客户端硬件标识符，与授权相关的
        /// </summary>
        public string HardwareCode
        {
            get { return m_HardwareCode; }
            set { m_HardwareCode = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string Customer
        {
            get { return m_Customer; }
            set { m_Customer = value; }
        }
        /// <summary>
        /// 授权用户名
        /// </summary>
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }
        /// <summary>
        /// 安装光盘标识
        /// </summary>
        public string SDSerial
        {
            get { return m_SDSerial; }
            set { m_SDSerial = value; }
        }

        /// <summary>
        /// 客户端硬件标识
        /// </summary>
        public string MACAddress
        {
            get { return m_MACAddress; }
            set { m_MACAddress = value; }
        }
        /// <summary>
        /// 播放的序列号与系统常数配置的序列号不一致时，播放密钥的结束天数
        /// </summary>
        public int DeadlineNums
        {
            get { return m_DeadlineNums; }
            set { m_DeadlineNums = value; }
        }
        public static string ActivatedHardwareCode
        {
            get { return RightServerHead.m_ActivatedHardwareCode; }
            set { RightServerHead.m_ActivatedHardwareCode = value; }
        }

    }
}
