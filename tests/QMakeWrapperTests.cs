namespace qmakewrapper1Lib.Tests {
    using System;
    using System.IO;
    using Xunit;

    public class QMakeWrapperTests {
        [Fact]
        public void OpenProject() {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pro");
            File.WriteAllText(path, "TEMPLATE = app\nCONFIG += qt \\\n    flat\nSOURCES = main.cpp\n");
            QMakeWrapper wrapper = new QMakeWrapper();
            Assert.True(wrapper.readFile(path));
            Assert.True(wrapper.isValid());
            Assert.True(wrapper.isFlat());
            Assert.False(wrapper.readFile(path + ".missing"));
            Assert.False(wrapper.isValid());
            File.Delete(path);
        }
    }
}
