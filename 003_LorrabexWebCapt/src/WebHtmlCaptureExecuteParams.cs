/*****************************************************************************************************************************/
using System;
using Lorrabex.WebCapt;

namespace Lorrabex.WebCapt
{//Lorrabex.WebCapt : Public Enum

	/// <summary>[Web캡쳐 / Enums]<p />
	/// 웹캡쳐기의 캡쳐 결과 저장 방식(Save Mode)을 지정<p />
	/// <see cref="WebHtmlCaptureExecuteParam"/> 참조</summary>
	public enum SaveMode
	{
		/// <summary>
		/// 캡쳐 이미지를 파일로 저장
		/// </summary>
		ToFile = 0,

		/// <summary>
		/// 캡쳐 이미지를 Ext 클라이언트로 전달
		/// </summary>
		ToExtClient
	}//enum SaveMode

	/// <summary>
	/// States of a capture run, from not started through running or paused to ended. The last two
	/// values record failure, with NavigateError set apart from Error.
	/// </summary>
	public enum WebHtmlCaptureExecuteResult
	{
		/// <summary>
		/// Each member has an explicit number, so casting a state to or from int gives the same
		/// value regardless of member order.
		/// </summary>
		NotStarted = 0,
		Starting = 1,
		Started = 2,
		Paused = 3,
		Ended = 4,
		Error = 5,
		NavigateError = 6
	}//enum WebHtmlCaptureExecuteResult
}//namespace Lorrabex.WebCapt		//Lorrabex.WebCapt : Public Enum
/*****************************************************************************************************************************/





/*****************************************************************************************************************************/
namespace Lorrabex.WebCapt
{
	/// <summary>Web폼 Browser의 화면 표시정보를 조작하기 위한 함수(Function)의 event 수신용 대리자 서명</summary>
	/// <param name="bOperationMode">Web폼 Browser의 처리 Mode 변경에 대한 구분요소.<br />
	/// TRUE:Web페이지처리중, FALSE:Web페이지처리종료</param>
	public delegate void deleWebPageOperationModeChange(bool bOperationMode);
}//namespace Lorrabex.WebCapt
/*****************************************************************************************************************************/
