/*****************************************************************************************************************************/
using System;
using Lorrabex.WebCapt;

namespace Lorrabex.WebCapt
{//Lorrabex.WebCapt : Public Enum

	/// <summary>[Web페이지 다루기 / Enums]<p />
	/// 웹페이지캡쳐기 Web페이지 다루기의 화면 정보 처리 방식(Page Size Mode)을 지정<p />
	/// <see cref="WebHtmlCaptureExecuteParam"/> 참조</summary>
	public enum PageSizeMode
	{
		/// <summary>
		/// Web페이지를 고정된 크기로 처리
		/// </summary>
		FixedSize = 0,

		/// <summary>
		/// DOM 노드 크기에 따라 Web페이지 화면 크기를 자동 설정
		/// </summary>
		AutoSizeExtend
	}//enum PageSizeMode

}//namespace Lorrabex.WebCapt	//Lorrabex.WebCapt : Public Enum
/*****************************************************************************************************************************/





/*****************************************************************************************************************************/
namespace Lorrabex.WebCapt
{//Lorrabex.WebCapt : Public Class

	/// <summary><para>[Web캡쳐 / Classes]</para>
	/// <para>웹 캡쳐의 이미지 잘라내기(Image Trimming) 파라메터</para>
	/// <para>웹 캡쳐 결과 이미지의 잘라내기(Image Trimming) 또는 Client 영역 잘라내기 설정에로 사용</para></summary>
	public class WebImageTrimmingParams
	{//class WebImageTrimmingParams

		//Constants "const"
		private const int iMAX_PIX = 10000;

		//Fields
		private int iTrimTop;
		private int iTrimBottom;
		private int iTrimLeft;
		private int iTrimRight;

		//Creator Functions "c"
		public WebImageTrimmingParams()
		{
			// Starts with all margins at 0, which crops nothing.
			mInitialize();
		}

		public WebImageTrimmingParams(WebImageTrimmingParams Object)
		{
			// Copies the four margins. A null argument throws NullReferenceException on the first
			// field access.
			mCopy(Object);
		}

		public void mCopy(WebImageTrimmingParams Object)
		{
			this.iTrimTop = Object.iTrimTop;
			this.iTrimBottom = Object.iTrimBottom;
			this.iTrimLeft = Object.iTrimLeft;
			this.iTrimRight = Object.iTrimRight;
			return;
		}

		public void mInitialize()
		{
			this.iTrimTop = 0;
			this.iTrimBottom = 0;
			this.iTrimLeft = 0;
			this.iTrimRight = 0;
			return;
		}

		//Functions "m"
		public int mSetTrimParam(int iInTrimTop, int iInTrimBottom, int iInTrimLeft, int iInTrimRight)
		{
			// Each margin is clamped to 0..iMAX_PIX, so a negative value becomes 0 and a value
			// above 10000 becomes 10000. The four sides are handled independently.
			if (iInTrimTop < 0)
			{
				iTrimTop = 0;
			}
			else if (iInTrimTop > iMAX_PIX)
			{
				iTrimTop = iMAX_PIX;
			}
			else
			{
				iTrimTop = iInTrimTop;
			}

			if (iInTrimBottom < 0)
			{
				iTrimBottom = 0;
			}
			else if (iInTrimBottom > iMAX_PIX)
			{
				iTrimBottom = iMAX_PIX;
			}
			else
			{
				iTrimBottom = iInTrimBottom;
			}

			if (iInTrimLeft < 0)
			{
				iTrimLeft = 0;
			}
			else if (iInTrimLeft > iMAX_PIX)
			{
				iTrimLeft = iMAX_PIX;
			}
			else
			{
				iTrimLeft = iInTrimLeft;
			}

			if (iInTrimRight < 0)
			{
				iTrimRight = 0;
			}
			else if (iInTrimRight > iMAX_PIX)
			{
				iTrimRight = iMAX_PIX;
			}
			else
			{
				iTrimRight = iInTrimRight;
			}

			// Always returns 0. Out-of-range input is clamped, not reported as an error.
			return 0;
		}

		/// <summary>
		/// Builds the crop rectangle by subtracting the four margins from the image size. For
		/// example, an 800x600 image with top 10, bottom 20, left 30 and right 40 gives x=30, y=10,
		/// width 730, height 570.
		/// </summary>
		public System.Drawing.Rectangle mGetImageRectSize(System.Drawing.Size szImageSize)
		{
			int iTrimmingLeft = iTrimLeft;
			int iTrimmingTop = iTrimTop;
			int iInRight = szImageSize.Width - iTrimRight;
			int iInBottom = szImageSize.Height - iTrimBottom;
			int iTrimmingWidth = iInRight - iTrimmingLeft;
			int iTrimmingHeight = iInBottom - iTrimmingTop;

			//범주 검사

			//Imposition Left
			int x = iTrimmingLeft; ;
			// Left is kept inside the image, at most Width-1, so at least one column stays
			// available for the width.
			if (x < 0) { x = 0; }
			else if (x >= szImageSize.Width) { x = szImageSize.Width - 1; }

			//Imposition Top
			int y = iTrimmingTop;
			if (y < 0) { y = 0; }
			else if (y >= szImageSize.Height) { y = szImageSize.Height - 1; }

			//Imposition Width
			int nWidth = iTrimmingWidth;
			// Width is never below 1, so margins that add up to more than the image still produce
			// a non-empty rectangle. A width that would pass the right edge is cut back to end at
			// the image width.
			if (nWidth < 1) { nWidth = 1; }
			else if ((x + nWidth) > szImageSize.Width) { nWidth = szImageSize.Width - x; }

			//Imposition Height
			int nHeight = iTrimmingHeight;
			if (nHeight < 1) { nHeight = 1; }
			else if ((y + nHeight) > szImageSize.Height) { nHeight = szImageSize.Height - y; }

			return (new System.Drawing.Rectangle(x, y, nWidth, nHeight));

		}       //mGetImageRectSize

	}   //class WebImageTrimmingParams

}//namespace Lorrabex.WebCapt		//Lorrabex.WebCapt : Public Class
/*****************************************************************************************************************************/
