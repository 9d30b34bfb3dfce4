/*
 * xUnit tests that drive the Lorrabex helper library only through its public calls: XML settings
 * written and read back, text encryption, a counting lock, a copying list, folder deletion, stream
 * MD5, COM initialization scopes and web setting scopes. Each test builds its own inputs. The COM
 * test runs on a thread of its own. The web test changes process-wide ServicePointManager settings
 * and checks that they are back when its scopes end.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Lorrabex;
using Lorrabex.Tools;
using Lorrabex.Tools.COMTools;
using Lorrabex.Tools.XMLToolsAdv;
using Xunit;

namespace HtmlImageOut.Tests
{
    public class LorrabexToolsTests
    {
        [Fact]
        public void SettingsXmlRoundTripKeepsValuesDefaultsAndArrayEntriesByIndex()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Settings");
            doc.AppendChild(root);
            XmlElement param = XMLWrite.mAddChildElement(doc, root, "Params");
            XMLWrite.mAddAttribute(doc, param, "url", "http://localhost/");
            XMLWrite.mAddAttribute(doc, param, "pw", 640);
            XMLWrite.mAddAttribute(doc, param, "cp", true);
            // "x" parses as neither a number nor a bool, so it is used below to check the fallback
            // to the caller's default.
            XMLWrite.mAddAttribute(doc, param, "bad", "x");
            // Declares an array of 2 entries. The entries are then written out of order, index 1
            // before 0, plus one at index 5, past the declared count.
            XmlElement array = XMLWrite.mAddArrayChildElement(doc, root, "List", 2);
            XMLWrite.mAddAttribute(doc, XMLWrite.mAddArrayDataChildElement(doc, array, 1), "v", "one");
            XMLWrite.mAddAttribute(doc, XMLWrite.mAddArrayDataChildElement(doc, array, 0), "v", "zero");
            XMLWrite.mAddAttribute(doc, XMLWrite.mAddArrayDataChildElement(doc, array, 5), "v", "out");

            XmlDocument read = new XmlDocument();
            read.LoadXml(doc.OuterXml);
            XmlElement readParam = XMLRead.mGetFirstChild(read.DocumentElement);
            Assert.Equal("Params", XMLRead.mGetXMLElementName(readParam));
            Assert.Equal("http://localhost/", XMLRead.mGetXMLAttValue(readParam, "url", ""));
            Assert.Equal(640, XMLRead.mGetXMLAttValue(readParam, "pw", 0));
            Assert.True(XMLRead.mGetXMLAttValue(readParam, "cp", false));
            Assert.Equal(7, XMLRead.mGetXMLAttValue(readParam, "missing", 7));
            // The unparsable "x" yields the default for both types: 9 for int and true for bool.
            Assert.Equal(9, XMLRead.mGetXMLAttValue(readParam, "bad", 9));
            Assert.True(XMLRead.mGetXMLAttValue(readParam, "bad", true));

            XmlElement readArray = XMLRead.mGetNextSibling(readParam);
            int count = 0;
            // Returns the first entry element and sets count from the array's declared size, 2
            // here.
            XmlElement entry = XMLRead.mGetArrayChild(readArray, ref count);
            Assert.Equal(2, count);
            string[] values = new string[count];
            int visited = 0;
            // mGetIsArrayDataChild advances entry by ref and returns true only for an entry whose
            // index lies inside count. All three entries are visited, but the index-5 one is
            // skipped. The two kept values land by their index, not in written order, giving
            // "zero", "one".
            while (entry != null)
            {
                int index = 0;
                XmlElement child = null;
                if (XMLRead.mGetIsArrayDataChild(ref entry, count, ref index, ref child))
                {
                    values[index] = XMLRead.mGetXMLAttValue(child, "v", "");
                }
                visited++;
            }
            Assert.Equal(3, visited);
            Assert.Equal(new[] { "zero", "one" }, values);
            // The array is the last child under the root.
            Assert.Null(XMLRead.mGetNextSibling(readArray));
        }

        [Fact]
        public void TextEncryptRoundTripsAndHidesThePlainText()
        {
            string cipher = "";
            // A return of 0 means success. The check below only shows that the digits are not
            // visible in the ciphertext.
            Assert.Equal(0, TextEncrypt.mGetEncryptText("パスワード123", "key", ref cipher));
            Assert.DoesNotContain("123", cipher);
            string plain = "";
            Assert.Equal(0, TextEncrypt.mGetDecryptText(cipher, "key", ref plain));
            Assert.Equal("パスワード123", plain);
            string wrong = "unchanged";
            // Input that is not valid Base64 gives a nonzero code instead of an exception.
            Assert.NotEqual(0, TextEncrypt.mGetDecryptText("not base64!", "key", ref wrong));
        }

        [Fact]
        public void CountingLockBlocksASecondTakerUntilReturned()
        {
            // Capacity 1: the single permission is taken on the next line, so any further taker
            // has to wait.
            MemoryResourceManager lockHdr = new MemoryResourceManager(1);
            lockHdr.mGetPermission();
            Task second = Task.Run(() => { using (new MemoryResourceAutoLock(lockHdr)) { } });
            // The task is still blocked in the auto-lock's construction after 300 ms, because the
            // only permission is held.
            Assert.False(second.Wait(300));
            lockHdr.mReturnPermission();
            // Returning the permission lets the waiting task take it, leave the using block and
            // finish.
            Assert.True(second.Wait(5000));
        }

        /// <summary>
        /// Minimal list node with one text field. Comparison always reports equal, and both copy
        /// methods carry over Text.
        /// </summary>
        private class Node : IDataNode
        {
            public string Text;
            public int mCompareIndex(IDataNode CompareTo) { return 0; }
            public void mCopyData(IDataNode Original) { Text = ((Node)Original).Text; }
            public object mCreateNewInstance() { return new Node(); }
            public object mCopyInstance() { return new Node { Text = Text }; }
        }

        [Fact]
        public void DataStructureKeepsCopiesInOrder()
        {
            DataStructure list = new DataStructure();
            Node node = new Node { Text = "a" };
            // The same object is added twice, and its text changes after each add. Reading back
            // "ab" rather than "changed" twice shows that each add stored its own copy.
            list.mAddDataToTail(node);
            node.Text = "b";
            list.mAddDataToTail(node);
            node.Text = "changed";

            StringBuilder seen = new StringBuilder();
            DataIndex index = null;
            // mGetListHeadHdr sets index to the head, mGetNext moves it along by ref, and null
            // ends the walk.
            for (list.mGetListHeadHdr(ref index); index != null; index.mGetNext(ref index))
            {
                seen.Append(((Node)index.Data).Text);
            }
            Assert.Equal("ab", seen.ToString());
            list.mDeleteAllData();
            list.mGetListHeadHdr(ref index);
            Assert.Null(index);
        }

        [Fact]
        public void DeleteDirectoryReportsZeroForMissingAndRemovedFolders()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lorrabex_" + Guid.NewGuid().ToString("N"));
            // A folder that does not exist still reports 0.
            Assert.Equal(0, FileControl.mDeleteDirectory(dir));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "sub", "f.txt"), "x");
            // A non-empty folder with a subfolder and a file is removed as a whole.
            Assert.Equal(0, FileControl.mDeleteDirectory(dir));
            Assert.False(Directory.Exists(dir));
        }

        [Fact]
        public void Md5HexIsTakenFromTheStreamPosition()
        {
            MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes("xxabc"));
            // Only the bytes from the current position count, so the hash is that of "abc", the
            // well-known MD5 test value.
            ms.Position = 2;
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileHelper.mGetStreamHashMD5HexString(ms));
        }

        [Fact]
        public void ComAutoInitializeGivesOkThenFalseThenChangedMode()
        {
            uint first = 1, nested = 0, changed = 0;
            // A fresh thread starts with COM uninitialized, and all three scopes share its COM
            // state.
            Thread t = new Thread(() =>
            {
                using (COMAutoInitialize outer = new COMAutoInitialize(false))
                {
                    first = outer.mGetResult();
                    using (COMAutoInitialize inner = new COMAutoInitialize(false)) { nested = inner.mGetResult(); }
                    using (COMAutoInitialize other = new COMAutoInitialize(true)) { changed = other.mGetResult(); }
                }
            });
            t.Start();
            t.Join();
            // The first call on the thread gives S_OK. A nested call in the same mode gives
            // S_FALSE. A call asking for the other mode gives RPC_E_CHANGED_MODE while the outer
            // scope is still active.
            Assert.Equal(BaseWrapper.Win32HResult.S_OK, first);
            Assert.Equal(BaseWrapper.Win32HResult.S_FALSE, nested);
            Assert.Equal(BaseWrapper.Win32HResult.RPC_E_CHANGED_MODE, changed);
        }

        [Fact]
        public void WebScopesApplyInsideAndResetOnDispose()
        {
            // The limit is process-wide, so the value from before is recorded to check that it is
            // restored.
            int before = ServicePointManager.DefaultConnectionLimit;
            using (new WebHttpConnectionMaxChange(37))
            {
                Assert.Equal(37, ServicePointManager.DefaultConnectionLimit);
            }
            Assert.Equal(before, ServicePointManager.DefaultConnectionLimit);

            using (new WebSslCertificateValidationOk())
            {
                // The installed callback accepts only a result without policy errors.
                Assert.False(ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
                Assert.True(ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.None));
            }
            // After disposal the callback is null, not whatever it was before the scope.
            Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
        }
    }
}
