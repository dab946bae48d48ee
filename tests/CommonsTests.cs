/*
 * Checks that TSecurity.Decode turns the configured SMS password and a fixed Base64 sample into
 * their expected texts. Also checks that Utils.ParseString gives "" for null and DBNull and plain
 * text for other values.
 */
using System;
using Dorvitec.Sms.Settings;
using Dorvitec.TCommons;
using Xunit;

namespace Dorvitec.Sms.Tests {
    public class CommonsTests {
        [Fact]
        public void DecodeReadsBase64OfUtf8() {
            Assert.Equal("secret", TSecurity.Decode(AccountSettings.SmsPassword));
            Assert.Equal("短信", TSecurity.Decode("55+t5L+h"));
        }

        [Fact]
        public void ParseStringGivesEmptyForNullAndDbNull() {
            Assert.Equal("", Forms.Utils.ParseString(DBNull.Value));
            Assert.Equal("", Forms.Utils.ParseString(null));
            Assert.Equal("5", Forms.Utils.ParseString(5));
        }
    }
}
