/*
 * Reads a JSON text file and applies it to a Word document in a hidden Word instance. It fills
 * text at bookmarks and either rebuilds or removes charts, then refreshes table-of-contents page
 * numbers and saves over the same path. OpenDocument sets the shared wordApp and wordDoc fields,
 * and every later Word step reads them, so it must run first. SaveDocument closes the document and
 * quits Word, which ends the sequence. If a step inside the try fails, the document is closed
 * unsaved, Word quits and the exception is thrown again.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using System.Diagnostics;
using System.Text;
using System.Web.Script.Serialization;

namespace WordChartHelper
{
    public partial class WordChartHelper
    {
    
        /// <summary>
        /// Set only by OpenDocument; ChartCreate, SaveDocument and the catch block all use them, so
        /// no Word call works before a document is opened.
        /// </summary>
        _Application  wordApp = null;
        _Document wordDoc = null;

        /// <summary>
        /// filePath names the JSON file and wordPath the document, which is opened and later saved
        /// to the same path. The method returns true only on success; every failure surfaces as an
        /// exception instead of false.
        /// </summary>
        public  bool ChartCreate(string filePath, string wordPath)
        {
            // Only hidden Word and Excel processes are killed: a user's have a window.
            KillWinProcess("winword");
            KillWinProcess("excel");
            OpenDocument(wordPath);
			try {
            //dynamic值,		
            string chartValue = TxtRead(filePath);
			// An empty or whitespace-only file, or a missing one since TxtRead then returns "",
			// skips all edits but still updates the contents tables and saves.
			if (chartValue.Trim() != "") {
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				dynamic jsonDe = serializer.DeserializeObject(chartValue.Trim());
				// Each "discription" entry must have bookMark, text and style keys. A missing key
				// makes the dictionary indexer throw, which reaches the catch below.
				for (int i = 0; i < jsonDe["discription"].Length; i++) {
					InsertValue(jsonDe["discription"][i]["bookMark"].ToString().Trim(), jsonDe["discription"][i]["text"].ToString().Trim(), jsonDe["discription"][i]["style"].ToString().Trim(), "");
				}
				//插入表格
				for (int j = 0; j < jsonDe["chartall"].Length; j++) {
					//数据源修改
					if (jsonDe["chartall"][j]["dataFlag"].ToString().Trim() == "true") {
						// datasource is an array of arrays. The first inner array fixes the column
						// count, and every row is read by that count. For example, a first row of
						// three items gives column0 to column2. An empty datasource leaves count
						// at 0 and dt without columns.
						DataTable dt = new DataTable();
                        int count = 0;
                        bool tag = false;
                        foreach (var items in jsonDe["chartall"][j]["datasource"])
                        {
                            if (!tag)
                            {
                                count = items.Length;
                                for (int i = 0; i < count; i++)
                                {
                                    dt.Columns.Add("column" + i.ToString(), typeof(string));
                                }
                                tag = true;
                            }
                            DataRow dataRow = dt.NewRow();
                            for (int i = 0; i < count; i++)
                            {
                                dataRow["column" + i.ToString()] = items[i];
                            }
                            dt.Rows.Add(dataRow);
                        }
						//筛选label
						string[] dataLabelCol = new string[0];
						DataTable dtnew = new DataTable();
						// dtnew is built only when labels are given. It has one column per dt row
						// after row 0, and one row per label. In each row, tableCol[c] picks which
						// dt column to copy. Example: dt has 4 rows, tableCol "2,3" and labels
						// "a,b,c". Then dtnew has 3 columns. Row 0 takes column 2 of dt rows 1 to
						// 3, row 1 takes column 3, and row 2 is all empty strings because c=2 is
						// past tableCol.
						if (jsonDe["chartall"][j]["dataLabelCol"].ToString().Trim() != "") {
							dataLabelCol = jsonDe["chartall"][j]["dataLabelCol"].ToString().Trim().Split(',');
							//处理表格数据，筛选表格数据
							string[] tableCol = jsonDe["chartall"][j]["tableCol"].ToString().Trim().Split(',');
							for (int i = 1; i < dt.Rows.Count; i++) {
								dtnew.Columns.Add("column" + i.ToString(), typeof(string));
							}
							for (int c = 0; c < dataLabelCol.Length; c++) {
								DataRow dataRow = dtnew.NewRow();
								for (int i = 1; i < dt.Rows.Count; i++) {
									if (c < tableCol.Length && tableCol[c].Trim() != "") {
										dataRow[i - 1] = dt.Rows[i][int.Parse(tableCol[c].Trim())];
									} else {
										dataRow[i - 1] = "";
									}
								}
								dtnew.Rows.Add(dataRow);
							}
						}

						// chartHeight is the only optional key. It is 0 when absent or blank, and
						// a non-numeric value makes double.Parse throw.
						float chartheight = 0;
						if (jsonDe["chartall"][j].ContainsKey("chartHeight") == true && jsonDe["chartall"][j]["chartHeight"].ToString().Trim() != "") {
							chartheight = (float)double.Parse(jsonDe["chartall"][j]["chartHeight"].ToString().Trim());
						}
						InsertChart(jsonDe["chartall"][j]["fromtext"].ToString().Trim(), chartheight, count, dt,
							jsonDe["chartall"][j]["rowStar"].ToString().Trim(), jsonDe["chartall"][j]["colStar"].ToString().Trim(), jsonDe["chartall"][j]["tableResize"].ToString().Trim(),
							jsonDe["chartall"][j]["colTitle"].ToString().Trim(), dataLabelCol, dtnew, jsonDe["chartall"][j]["parameter"].ToString().Trim(),
							jsonDe["chartall"][j]["color"].ToString().Trim(), jsonDe["chartall"][j]["colorCol"].ToString().Trim(),
							jsonDe["chartall"][j]["chartfile"].ToString().Trim(), jsonDe["chartall"][j]["colEnd"].ToString().Trim());
					} else {
						// Any dataFlag other than the exact string "true" removes the chart
						// instead of rebuilding it.
						DeleteChart(jsonDe["chartall"][j]["fromtext"].ToString().Trim());
					}
				}
			}
			//更新目录
			int tocCount = wordDoc.TablesOfContents.Count;
			// TablesOfContents is 1-based, hence k + 1. Only page numbers are refreshed, not the
			// entries themselves.
			for (int k = 0; k < tocCount; k++) {
				wordDoc.TablesOfContents[k + 1].UpdatePageNumbers();
			}
			//保存
			SaveDocument(wordPath);
			} catch {
				// 出错时不保存，关闭文档并退出 Word
				object saveChanges = WdSaveOptions.wdDoNotSaveChanges, missing = Missing.Value;
				// The error path leaves the file on disk untouched and ends the Word instance, so
				// no hidden process stays behind.
				wordDoc.Close(ref saveChanges, ref missing, ref missing);
				wordApp.Quit(ref saveChanges, ref missing, ref missing);
				throw;
			}
			return true;
        }

        #region Word操作
        private void OpenDocument(string filePath)
        {
            // A new Word instance is started on every call. Alerts are off and the window is
            // hidden so no dialog can stop the automation.
            wordApp = new Microsoft.Office.Interop.Word.Application();
            wordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;
            wordApp.Visible = false;
            object missing = System.Reflection.Missing.Value;
            object fileName = filePath;
            object isReadOnly = false;
            wordDoc = wordApp.Documents.Open(ref fileName, ref missing, ref isReadOnly,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

        }

        private void SaveDocument(string filePath)
        {
            object filename = filePath;

            // Always written in the Word XML (.docx) format, whatever extension wordPath has.
            object format = WdSaveFormat.wdFormatXMLDocument;
            object missing = System.Reflection.Missing.Value;
            wordDoc.SaveAs(ref filename, ref format, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing);

            // After SaveAs, Close and then Quit end the instance started in OpenDocument, so
            // wordApp and wordDoc can't be used again until the next OpenDocument.
            object saveChanges = WdSaveOptions.wdSaveChanges;
            object originalFormat = WdOriginalFormat.wdWordDocument;
            object routeDocument = false;

            wordDoc.Close(ref saveChanges, ref originalFormat, ref routeDocument);
            wordApp.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
        }


        private void DeleteChart(string bookmark)
        {
            //获得Shape 的位置
            int wc = FindChart(bookmark);
            if (wc > 0)
            {
                // A result of 0 means no chart title held the marker, and then nothing is deleted.
                // By this point FindChart has already removed the marker from the title.
                Microsoft.Office.Interop.Word.Chart wordChart = wordApp.ActiveDocument.InlineShapes[wc].Chart;
                wordChart.Delete();
                wordChart = null;
            }
        }

        /// <summary>
        /// 查找标题含有书签文字的图表，并从标题中去掉书签文字
        /// </summary>
        /// <returns>InlineShapes 中的序号，没有找到时为 0</returns>
        private int FindChart(string bookmark)
        {
            // Stays 0 when no chart matches, which callers read as "not found".
            int wc = 0;
            // InlineShapes is 1-based. The first chart whose title contains the bookmark text is
            // the one found.
            for (int i = 1; i <= wordApp.ActiveDocument.InlineShapes.Count; i++)
            {
                if (wordApp.ActiveDocument.InlineShapes[i].Type == WdInlineShapeType.wdInlineShapeChart && wordApp.ActiveDocument.InlineShapes[i].Chart.HasTitle)
                {
                    string title_i = wordApp.ActiveDocument.InlineShapes[i].Chart.ChartTitle.Text;
                    if (title_i.IndexOf(bookmark) > -1)
                    {
                        wc = i;
                        // The marker text is removed from the title. A title that is only the
                        // marker is switched off.
                        if (bookmark.Trim() == title_i.Trim())
                        {
                            wordApp.ActiveDocument.InlineShapes[i].Chart.HasTitle = false;
                        }
                        else
                        {
                            wordApp.ActiveDocument.InlineShapes[i].Chart.ChartTitle.Text = title_i.Replace(bookmark.Trim(),"");
                        }
                        break;
                    }
                }
            }
            return wc;
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 将数字转成ASCII码表相应的字符
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        private string NumToChar(int number)
        {
            // Only 65 to 90, the ASCII capital letters, are converted. For example, 65 gives "A"
            // and 91 gives "".
            if (number >= 65 && number <= 90)
            {
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)number };
                return asciiEncoding.GetString(byteArray);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 根据进程名杀死进程
        /// </summary>
        /// <param name="processName">进程名</param>
        private void KillWinProcess(string processName)
        {
            try
            {
                // The lowercased process name is compared with processName as given, so callers
                // must pass it in lower case. Exceptions such as access denied end the scan
                // silently, and e.ToString() discards its result.
                Process[] myProcesses = Process.GetProcesses();
                //遍历进程组
                foreach (Process myProcess in myProcesses)
                {
                    //如果有那个进程就干掉
                    if (myProcess.ProcessName.ToLower() == processName && myProcess.MainWindowHandle == IntPtr.Zero)
                    {
                        myProcess.Kill();
                    }
                }

            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>  
        /// 读取纯文本文件内容  
        /// </summary>  
        /// <param name="pathfile">路径</param>  
        /// <returns></returns>  
        private string TxtRead(string pathFile)
        {
            string text = "";
            try
            {
                // A missing file returns "". An IOException is written out and thrown again.
                if (File.Exists(pathFile))
                {
                    // The file is read as UTF-8 and its whole content is returned.
                    StreamReader readFile = new StreamReader(pathFile, Encoding.UTF8);
                    text = readFile.ReadToEnd();
                    readFile.Close();
                }
            }
            catch (IOException e)
            {
                Console.WriteLine(e.ToString());
                throw;
            }
            return text;
        }
        #endregion
    }
}
