// Stand-in for the SMS provider's gateway, a remote service that can't be had here. Table
// SmsProvider names it and Utils.NewSms creates it. It refuses what a gateway refuses and charges
// each accepted message, at its price per 70 characters begun, against the opening balance in the
// config file (SmsGatewayBalance, SmsGatewayPrice). What was charged is kept, as a gateway keeps
// it, across runs: per account in the file SmsGateway-<account>.txt beside the program.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Dorvitec.Sms.Forms;

namespace Dorvitec.Sms.Stubs {
    public class SmsGateway : ISms {
        private readonly string ledger;
        private readonly decimal price = Setting("SmsGatewayPrice");
        private readonly decimal balance = Setting("SmsGatewayBalance");

        public SmsGateway(string account, string password) {
            ledger = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmsGateway-" + account + ".txt");
        }

        public void SendMessage(string tel, string content, string sendTime) {
            if (!Regex.IsMatch(tel, @"^1\d{10}$")) {
                throw new ArgumentException("手机号码错误:" + tel);
            }
            if (string.IsNullOrEmpty(content)) {
                throw new ArgumentException("短信内容为空");
            }
            File.WriteAllText(ledger, (Charged() + ((content.Length - 1) / 70 + 1) * price).ToString(CultureInfo.InvariantCulture));
        }

        public UserInfo GetUserInfo() {
            UserInfo info = new UserInfo();
            info.Price = price;
            info.RemainFee = balance - Charged();
            info.Riches = Math.Floor(info.RemainFee / price);
            return info;
        }

        private decimal Charged() {
            return File.Exists(ledger) ? decimal.Parse(File.ReadAllText(ledger), CultureInfo.InvariantCulture) : 0;
        }

        private static decimal Setting(string key) {
            return decimal.Parse(ConfigurationManager.AppSettings[key], CultureInfo.InvariantCulture);
        }
    }
}
