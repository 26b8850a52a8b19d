// Stand-in for ZXing.Net.Mobile.Forms, on the real ZXing.Net: the scanner raises OnScanResult with the text
// the host scans (off the main thread, as a camera does); the barcode view encodes its value with ZXing.
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        public bool IsScanning { get; set; }
        public bool IsAnalyzing { get; set; }
        public event ScanResultDelegate OnScanResult;

        /// <summary>The camera read a code: raised only while scanning and analyzing.</summary>
        public bool Scan(string text)
        {
            if (!IsScanning || !IsAnalyzing) return false;
            var result = new Result(text, null, null, BarcodeFormat.QR_CODE);
            Task.Run(() => OnScanResult?.Invoke(result)).Wait();
            return true;
        }
    }

    public class ZXingDefaultOverlay : Grid
    {
        public string TopText { get; set; }
    }

    public class ZXingBarcodeImageView : Image
    {
        public BarcodeFormat BarcodeFormat { get; set; }
        public string BarcodeValue { get; set; }
        public EncodingOptions BarcodeOptions { get; set; }

        /// <summary>The code's modules, as the platform renderer draws them.</summary>
        public BitMatrix Encode() => new QRCodeWriter().encode(BarcodeValue, BarcodeFormat, 0, 0);
    }
}
