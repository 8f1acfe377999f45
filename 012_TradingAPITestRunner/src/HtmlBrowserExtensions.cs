/*
 * Renders the test runner's results page in a WinForms WebBrowser by writing HTML straight into
 * its document. Clear resets the document and writes the shared style sheet and the opening body
 * tag. CreateTestCasesTable or SetTestCaseDescription must run first, because later calls find a
 * test case's row by its Id and then the cell named inside it. Messages and errors are appended to
 * that row's content cell with a time stamp, after their text is escaped by Htmlize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
	internal static class HtmlBrowserExtensions
	{
		/// <summary>
		/// Opens html, head and body but never closes them. Every page written later goes after
		/// this heading. The class names here match the ones the table and help markup use.
		/// </summary>
		const string HtmlStyleSheetAndHeading = @"
            <html>
	            <head>
		            <style>
			            body, table
			            {
				            font: 8pt 'Tahoma';
			            }
			
			            .testcase
			            {
				            border: 1px solid #B0B0B0;
				            padding: 4px;
                            margin-bottom: 8pt;
			            }
			
			            .message
			            {
                            margin-bottom: 2pt;
			            }

                        .success
			            {
				            color: green;
			            }

                        .help
                        {
                        }

                        .help .summary
                        {
                            padding-bottom: 8pt;
                        }

                        .help .requirements
                        {
                            color: #505050;
                        }

                        tr.header
			            {
				            background: lightgray;
				            font-weight: bold;
			            }

                        tr.header td
			            {
                            white-space: nowrap;
				            padding: 4pt;
			            }

                        tr.header td.result
			            {
				            padding-right: 20pt;
			            }

                        tr.testcase
			            {
				            background: #E5E5E5;
			            }

                        tr.testcase td
			            {
				            padding: 4pt;
			            }

                        tr.testcase td.name
			            {
                            white-space: nowrap;
			            }

                        tr.testcase .content
			            {
			            }

                    </style>
	            </head>
            <body>
        ";

		public static void Clear(this WebBrowser This)
		{
			// A document that already exists is reopened empty, replacing the earlier page.
			if(This.Document != null)
			{
				This.Document.OpenNew(true);
			}
			else
			{
				// With no document yet, an empty DocumentText is loaded so that Document can be
				// written to.
				This.DocumentText = string.Empty;
			}

			This.Document.Write(HtmlStyleSheetAndHeading);
		}

		/// <summary>
		/// Each test case row gets the test's Id as its element id, plus a result cell and a
		/// content div identified by name. GetTestCaseSubElement relies on those ids and names to
		/// find them again. Id and DisplayName are written into the markup as they are.
		/// </summary>
		public static void CreateTestCasesTable(this WebBrowser This, IEnumerable<TestCase> TestCases)
		{
			Clear(This);

			This.Document.Write(@"
                <table>
                    <tr class=header>
                        <td>Test Name</td>
                        <td class=result>Result</td>
                        <td width=100%>Messages</td>
                    </tr>
            ");

			foreach(var testCase in TestCases)
			{
				This.Document.Write(string.Format(@"
                    <tr id='{0}' class=testcase>
                        <td class=name>{1}</td>
                        <td class=result name=result></td>
                        <td><div class=content name=content></div></td>
                    </tr>
                ", testCase.Id, testCase.DisplayName));
			}

			This.Document.Write(@"</table>");
		}

		/// <summary>
		/// Replaces any results table on the page. Description is written as HTML, so any markup it
		/// holds is rendered.
		/// </summary>
		public static void SetTestCaseDescription(this WebBrowser This, string Description)
		{
			Clear(This);

			This.Document.Write(string.Format(@"<div class=help>{0}</div>", Description));
		}

		//
		// Test case element helpers
		//
		static HtmlElement GetTestCaseElement(this WebBrowser This, TestCase TestCase)
		{
			return This.Document.GetElementById(TestCase.Id);
		}

		static HtmlElement GetTestCaseSubElement(this WebBrowser This, TestCase TestCase, string Name)
		{
			// Looks for the named child only inside the test case's own row, so every row can
			// reuse the names "result" and "content".
			return GetTestCaseElement(This, TestCase).All.GetElementsByName(Name)[0];
		}

		public static void SetTestCaseStatus(this WebBrowser This, TestCase TestCase, string Status, bool? Succeeded)
		{
			var element = GetTestCaseSubElement(This, TestCase, "result");

			// When Succeeded is null, only the text changes and any color set earlier stays.
			if(Succeeded != null)
			{
				element.Style = "color: " + (Succeeded.Value ? "green" : "red");
			}

			element.InnerText = Status;
		}

		static string Htmlize(string Value)
		{
			// "&" is replaced first so the entities added by the later replacements are not
			// escaped a second time. For example, " a<b\n\tc\n" becomes
			// "a&lt;b<br>&nbsp;&nbsp;&nbsp;&nbsp;c".
			return Value.Trim(new char[] { ' ', '\n' }).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\n", "<br>").Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");
		}

		public static void WriteTestCaseError(this WebBrowser This, TestCase TestCase, string Error)
		{
			var element = GetTestCaseSubElement(This, TestCase, "content");
			// Appending to InnerHtml keeps earlier lines, so messages pile up in the order they
			// arrive, each with a local HH:mm:ss time.
			element.InnerHtml += string.Format(@"<div class=message><span style='color: grey'>{0}</span> {1}</div>", DateTime.Now.ToString("HH:mm:ss"), Htmlize(Error));
		}

		public static void WriteTestCaseMessage(this WebBrowser This, TestCase TestCase, string Message)
		{
			var element = GetTestCaseSubElement(This, TestCase, "content");
			element.InnerHtml += string.Format(@"<div class=message><span style='color: grey'>{0}</span> {1}</div>", DateTime.Now.ToString("HH:mm:ss"), Htmlize(Message));
		}
	}
}
