using System;
using KactusClient;
using Xunit;

namespace KactusClient.Tests {
    public class AppServerProxyTests {
        [Fact]
        public void SetAppserverRechazaUnBindingDesconocido() {
            var ex = Assert.Throws<ArgumentException>(() => new AppServerProxy().Set_Appserver("FTP", "localhost:8808/KNmAdpccWCF"));
            Assert.Contains("FTP", ex.Message);
        }
    }
}
