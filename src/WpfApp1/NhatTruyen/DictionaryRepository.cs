/*
 * Fills a SQL Server dictionary table from online dictionary services and writes it out as a text
 * dictionary, reporting progress on the WPF controls the caller passes in. Each pass first runs a
 * count query and stores the result in the shared static wordcount as the divisor for progress
 * percentages. It then opens a reader over the same filter and works row by row, updating the
 * controls through the dispatcher before each lookup. Results are written back by row id, or by
 * word_id plus reading, so a later pass can fill what an earlier one left empty. GetDataAsync
 * takes its words from GetWordIDs, and the kanji1 column that CachDocKanji fills is read by
 * GenerateDictionary when it writes each line.
 */
using RaltaVia.Common;
using RaltaVia.Models.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfApp1.Common;
using WpfApp1.Model;
using WpfApp1.Model.Dictionary;

namespace WpfApp1.NhatTruyen
{
    public class DictionaryRepository
    {
        /// <summary>
        /// Shared by all instances and overwritten by the count query at the start of each pass, so
        /// the starting value only matters if a progress division runs before any count.
        /// </summary>
        private static int wordcount = 172336;

        /// <summary>
        /// Every query and update in this class goes through this one data-access object, which the
        /// constructor creates.
        /// </summary>
        BaseDataAccess db = null;
        /// <summary>
        /// Endpoint that GetDataAsync posts form data to, both for the word search and for the
        /// per-id detail lookup.
        /// </summary>
        private string urlkantan = @"https://kantan.vn/postrequest.ashx";
        public DictionaryRepository()
        {
            db = new BaseDataAccess(@"Server=10.2.40.144;Database=KoboDictionary;User Id=sa;Password=<password>;");
        }

        /// <summary>
        /// Runs synchronously despite its name and makes two kinds of form post. For each word from
        /// GetWordIDs it posts a search, and for each hit in the returned HTML it posts a detail
        /// request by id. It then scrapes the reading, the first meaning and type, and the
        /// Sino-Vietnamese spans. With isCreate it inserts a full row per hit, plus a word-only row
        /// when the search finds nothing. Without isCreate it only fills meaning and type on
        /// matching rows that still have an empty meaning.
        /// </summary>
        public void GetDataAsync(ProgressBar prgbar, Label lblpercent, Label txtChap, bool isCreate = true)
        {
            var lst = this.GetWordIDs(prgbar, lblpercent, txtChap);
            string savefile = @"Dictionary\star_nhatviet.txt";
            string mstring = string.Empty;

            for (int i = 0; i < lst.Count; i++)
            {
                string word = lst[i].word;
                var data = "m=dictionary";
                data += "&fn=search_word";
                data += "&keyword=" + word;
                data += "&allowSentenceAnalyze=true";
                var postData = ASCIIEncoding.ASCII.GetBytes(data);
                // Dispatcher.Invoke blocks until the UI thread has run the delegate, so the
                // captured loop index and word are read before the loop moves on.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    // Percentage of the list reached, 100 at the last word. For example, 200
                    // words with i = 99 gives 100 * 100 / 200 = 50.
                    int a = (i + 1) * 100 / lst.Count;

                    prgbar.Value = a;

                    lblpercent.Content = a.ToString() + "%";
                    txtChap.Content = string.Format("downloading 「{0}」: {1} ", i, word);
                }));



                var strjson = JsonCommon.PostForm(urlkantan, data);

                // An empty response skips the whole word, so no placeholder row is inserted for it
                // even when isCreate is set.
                if (string.IsNullOrEmpty(strjson))
                {
                    continue;
                }
                var mresp = Newtonsoft.Json.JsonConvert.DeserializeObject<KantanModel>(strjson);


                // Each search hit yields an id and a bracketed reading; the id group is what the
                // detail request needs.
                string pattern = "<li data-id=\"(?<id>\\d+).+?\"><b>(.+?)<\\/b>\\ \\[(?<spell>.+?)\\]<i>(?<mean>.+?)<\\/i>";
                Regex regex = new Regex(pattern,
                RegexOptions.IgnoreCase);
                MatchCollection matches = regex.Matches(mresp.Content);
                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        var id = match.Groups["id"].Value;
                        string mspell = match.Groups["spell"].Value;
                        var mmean = string.Empty;
                        var mftype = string.Empty;

                        // A reading that has captured surrounding markup is treated as unusable
                        // and stored as empty rather than as HTML fragments.
                        if (mspell.Contains("<i>") || mspell.Contains("<b>") || mspell.Contains("<\\/li>"))
                        {
                            mspell = string.Empty;
                        }

                        data = "m=dictionary";
                        data += "&fn=detail_word";
                        data += "&id=" + id;
                        postData = ASCIIEncoding.ASCII.GetBytes(data);
                        strjson = JsonCommon.PostForm(urlkantan, data);

                        if (string.IsNullOrEmpty(strjson))
                        {
                            // This continue skips only the current hit; the remaining hits of the
                            // same word are still processed.
                            continue;
                        }
                        mresp = Newtonsoft.Json.JsonConvert.DeserializeObject<KantanModel>(strjson);

                        pattern = "<label.*?data-type=\"\\d+\">(?<dtype>.+?)<\\/label>.*?<span class=\"nvmn-meaning\">(?<mean>.+?)<\\/span>";
                        regex = new Regex(pattern,
                        RegexOptions.IgnoreCase);
                        // Reassigning matches does not disturb the enclosing foreach, which keeps
                        // enumerating the search hits it started with.
                        matches = regex.Matches(mresp.Content);
                        if (matches.Count > 0)
                        {
                            // Only the first meaning block and its type label are kept, and both
                            // stay empty when the detail page has none.
                            mmean = matches[0].Groups["mean"].Value;
                            mftype = matches[0].Groups["dtype"].Value;
                        }


                        pattern = "<span class=\"sinovn\">(?<kanji>.+?)<\\/span>";
                        regex = new Regex(pattern,
                        RegexOptions.IgnoreCase);
                        matches = regex.Matches(mresp.Content);
                        string mkanji = string.Empty;

                        foreach (Match match_kanji in matches)
                        {
                            var _kanji = match_kanji.Groups["kanji"].Value;
                            // Spans whose captured text runs past a closing span tag are dropped,
                            // so only single-span readings are joined.
                            if (_kanji.Contains("</span>"))
                            {
                                continue;
                            }

                            if (string.IsNullOrEmpty(mkanji))
                            {
                                mkanji = _kanji;
                            }
                            else
                            {
                                // Readings are joined with the ideographic comma, for example "A"
                                // then "B" gives "A、B".
                                mkanji = mkanji + "、" + _kanji;
                            }
                        }

                        // Anything over 20 characters is cut to its first 19 characters, so a
                        // 25-character string keeps 19, while a string of exactly 20 is kept
                        // whole.
                        if (mkanji.Length > 20)
                        {
                            mkanji = mkanji.Substring(0, 19);
                        }

                        if (isCreate)
                        {
                            string sql = @"INSERT [dbo].[dictionary] ([word_id], [word], [cachdoc], [kanji], [nghia], [type], [isdelete], [createdate]) VALUES (@word_id, @word, @cachdoc, @kanji, @nghia, @type, 0, @createdate)";
                            List<DbParameter> parameters = new List<DbParameter>();

                            parameters.Add(new System.Data.SqlClient.SqlParameter("word_id", id));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("word", word));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("cachdoc", mspell));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("kanji", mkanji));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("nghia", mmean));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("type", mftype));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("createdate", DateTime.Now));
                            db.ExecuteNonQuery(sql, parameters, CommandType.Text);
                        }
                        else
                        {
                            // Without a meaning there is nothing to update, so hits with no detail
                            // data leave their row untouched.
                            if (!string.IsNullOrEmpty(mmean))
                            {
                                //update
                                string strsql = @"UPDATE  [dbo].[dictionary] SET  [nghia] = @nghia,  [type] = @type , [createdate] = @createdate WHERE word_id is not null and nghia = '' AND word_id = @word_id AND cachdoc = @cachdoc";
                                List<DbParameter> parameters = new List<DbParameter>();
                                parameters.Add(new System.Data.SqlClient.SqlParameter("nghia", mmean));
                                parameters.Add(new System.Data.SqlClient.SqlParameter("type", mftype));
                                parameters.Add(new System.Data.SqlClient.SqlParameter("word_id", id));
                                parameters.Add(new System.Data.SqlClient.SqlParameter("cachdoc", mspell));
                                parameters.Add(new System.Data.SqlClient.SqlParameter("createdate", DateTime.Now));
                                db.ExecuteNonQuery(strsql, parameters, CommandType.Text);
                            }
                        }
                    }
                }
                else if (isCreate)
                {
                    // Records the word alone, with no word_id, reading or meaning, so the word
                    // still appears in the table after a search with no hits.
                    string sql = @"INSERT [dbo].[dictionary] ([word], [isdelete], [createdate]) VALUES (@word, 0, @createdate)";
                    List<DbParameter> parameters = new List<DbParameter>();
                    parameters.Add(new System.Data.SqlClient.SqlParameter("word", word));
                    parameters.Add(new System.Data.SqlClient.SqlParameter("createdate", DateTime.Now));
                    db.ExecuteNonQuery(sql, parameters, CommandType.Text);
                }

            }
        }

        /// <summary>
        /// Returns an empty string for a database NULL, so callers can concatenate column values
        /// without null checks.
        /// </summary>
        private string GetString(int idx, DbDataReader reader)
        {
            if (!reader.IsDBNull(idx))
                return reader.GetString(idx);
            else
                return string.Empty;
        }
        /// <summary>
        /// Writes every row that has a meaning as one tab-separated line: the word, then the
        /// reading in braces, the type in parentheses, the kanji readings in 【】 and " - " followed
        /// by the meaning. Each reading has its VIQR key/value replacements applied first. The file
        /// is overwritten, not appended to, and a message box reports completion.
        /// </summary>
        public void GenerateDictionary(Label txtChap, ProgressBar prgbar, Label lblpercent)
        {
            var lstKan = VIQRCommon.GetVIQRs();
            string strcount = @"select count(*) from dictionary where nghia <> '' and nghia is not null";
            System.Data.Common.DbDataReader countreader = db.GetDataReader(strcount, null, CommandType.Text);
            countreader.Read();
            // The count comes from a separate query with the same filter as the export query and
            // serves only as the progress divisor.
            int count = countreader.GetInt32(0);
            countreader.Close();
            string strsql = @"select word, type,cachdoc,kanji1,nghia from dictionary  where nghia <> '' and nghia is not null";
            System.Data.Common.DbDataReader reader = db.GetDataReader(strsql, null, CommandType.Text);
            int i = 0;
            using (StreamWriter writer = new StreamWriter(@"Dictionary\nhatviet.txt"))
            {
                // Walks each result set in turn; NextResult at the end of the body advances to the
                // next one.
                while (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        i++;
                        var word = GetString(0, reader);
                        var mtype = GetString(1, reader);
                        if (!string.IsNullOrEmpty(mtype))
                        {
                            mtype = "(" + mtype + ")";
                        }
                        var cachdoc = GetString(2, reader);
                        // The reading is always braced, so a row without a reading still gets "{}"
                        // in the output.
                        cachdoc = "{" + cachdoc + "}";
                        cachdoc = cachdoc.Replace("<b>", string.Empty).Replace("</b>", string.Empty).Replace("</b>", string.Empty);
                        string mkanji = GetString(3, reader);
                        // Applies every VIQR pair in list order, each replacement working on the
                        // result of the previous one.
                        var nkanji = lstKan.Aggregate(mkanji, (current, value) => current.Replace(value.key, value.value));
                        // When the replaced text is empty, the raw column value is kept without
                        // the 【】 brackets.
                        if (!string.IsNullOrEmpty(nkanji))
                        {
                            mkanji = "【" + nkanji + "】";
                        }
                        var nghia = GetString(4, reader);
                        // Strips line breaks so each entry stays on one line of the output file.
                        nghia = nghia.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\r\n", string.Empty);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {

                            // For example, with count 400 and i = 100 the bar shows 100 * 100 /
                            // 400 = 25.
                            int a = i * 100 / count;

                            prgbar.Value = a;

                            lblpercent.Content = a.ToString() + "%";
                            txtChap.Content = string.Format("write [{0}]: {1}", i, word);
                        }));
                        string mword = string.Format("{0}\t{1}{2}{3} - {4}", word, cachdoc, Common.Common.RemoveUnicode(mtype), mkanji, Common.Common.RemoveUnicode(nghia));
                        writer.WriteLine(mword);
                    }
                    reader.NextResult();
                }
            }
            reader.Close();

            MessageBox.Show("Create file success");
        }


        /// <summary>
        /// Loads the words GetDataAsync should look up again: rows that have a word_id, an empty
        /// meaning and an id above the fixed threshold. It sets wordcount from the matching count
        /// first, so the loading progress here can use it as the divisor.
        /// </summary>
        private List<DictionaryModel> GetWordIDs(ProgressBar prgbar, Label lblpercent, Label txtChap)
        {
            string strcount = @"select count(*) from dictionary where word_id is not null and nghia = '' and id>35745";
            System.Data.Common.DbDataReader countreader = db.GetDataReader(strcount, null, CommandType.Text);
            countreader.Read();
            wordcount = countreader.GetInt32(0);
            countreader.Close();
            List<DictionaryModel> lst = new List<DictionaryModel>();
            string strsql = @"select word_id, word, nghia from dictionary where word_id is not null and nghia = '' and id>35745";
            System.Data.Common.DbDataReader reader = db.GetDataReader(strsql, null, CommandType.Text);
            int i = 0;
            while (reader.HasRows)
            {
                while (reader.Read())
                {
                    DictionaryModel row = new DictionaryModel();
                    row.word = reader.GetString(1);
                    // Safe to read as a string without a NULL check because the filter only
                    // returns rows whose nghia is ''.
                    row.nghia = reader.GetString(2);
                    // i counts every row read, including ones skipped as duplicates, so progress
                    // follows rows rather than list entries.
                    i++;
                    // List.Contains compares rows with DictionaryModel's Equals, so duplicate
                    // filtering depends on how that type defines equality.
                    if (!lst.Contains(row))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {

                            int a = i * 100 / wordcount;

                            prgbar.Value = a;

                            lblpercent.Content = a.ToString() + "%";
                            txtChap.Content = string.Format("loading 「{0}」: {1} ", i, row.word);
                        }));
                        lst.Add(row);
                    }
                }
                reader.NextResult();
            }
            reader.Close();


            return lst;
        }

        /// <summary>
        /// Fills meaning and reading for rows whose meaning is still NULL above a fixed id
        /// threshold. It does this with one GET search per word, taking the first result's
        /// suggest_mean and kana. The reader stays open across each awaited request, and the update
        /// targets the row's own id. Any exception for a row is caught and the loop moves to the
        /// next row, leaving that row unchanged.
        /// </summary>
        public async Task DownloadFromJdictAsync(ProgressBar prgbar, Label lblpercent, Label txtChap, bool v)
        {
            //jdict.net/api/v1/search?keyword=%E6%97%A5&page=1&type=word

            string sqlcount = @"select count(*) from dictionary where nghia is null and id> 123592";
            System.Data.Common.DbDataReader countreader = db.GetDataReader(sqlcount, null, CommandType.Text);
            countreader.Read();
            wordcount = countreader.GetInt32(0);
            countreader.Close();
            List<DictionaryModel> wordids = new List<DictionaryModel>();
            string sql = @"select word_id, word,id, nghia from dictionary where nghia is null and id> 123592";
            System.Data.Common.DbDataReader reader = db.GetDataReader(sql, null, CommandType.Text);
            int i = 0;
            var url = @"https://jdict.net/api/v1/search?keyword={0}&page=1&type=word";
            while (reader.HasRows)
            {
                while (reader.Read())
                {
                    try
                    {
                        i++;
                        var word = reader.GetString(1);
                        var id = reader.GetInt64(2);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            int a = i * 100 / wordcount;

                            prgbar.Value = a;

                            lblpercent.Content = a.ToString() + "%";
                            txtChap.Content = string.Format("loading 「{0}」: {1} ", i, word);
                        }));
                        var responsData = await JsonCommon.DoJSONGet(string.Format(url, word), null);
                        var res = Newtonsoft.Json.JsonConvert.DeserializeObject<jdictModel>(responsData.ResponsContent);
                        // No result leaves the row NULL, so a later pass with the same filter will
                        // select it again.
                        if (res.list.Count > 0)
                        {

                            string strsql = @"UPDATE  [dbo].[dictionary] SET  [nghia] = @nghia, [createdate] = @createdate, cachdoc = @cachdoc WHERE id = @id";
                            List<DbParameter> parameters = new List<DbParameter>();
                            parameters.Add(new System.Data.SqlClient.SqlParameter("nghia", res.list[0].suggest_mean));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("id", id));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("cachdoc", res.list[0].kana));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("createdate", DateTime.Now));
                            db.ExecuteNonQuery(strsql, parameters, CommandType.Text);
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                reader.NextResult();

            }
            reader.Close();
        }

        /// <summary>
        /// Fills meaning, reading and type for every row whose meaning is still NULL. It posts one
        /// JSON search per word and uses the first data entry whose pushed flag is set. From that
        /// entry it takes the phonetic as the reading and the first meaning's text and kind. A row
        /// whose request, parsing or entry lookup throws is skipped by the catch and keeps its NULL
        /// meaning.
        /// </summary>
        public async Task DownloadFromMazii(ProgressBar prgbar, Label lblpercent, Label txtChap, bool v)
        {
            //https://mazii.net/api/search

            string sqlcount = @"select count(*) from dictionary where nghia is null";
            System.Data.Common.DbDataReader countreader = db.GetDataReader(sqlcount, null, CommandType.Text);
            countreader.Read();
            wordcount = countreader.GetInt32(0);
            countreader.Close();
            List<DictionaryModel> wordids = new List<DictionaryModel>();
            string sql = @"select word_id, word,id, nghia from dictionary where nghia is null";
            System.Data.Common.DbDataReader reader = db.GetDataReader(sql, null, CommandType.Text);
            int i = 0;
            var url = @"https://mazii.net/api/search";
            while (reader.HasRows)
            {
                while (reader.Read())
                {
                    try
                    {

                        i++;
                        var word = reader.GetString(1);
                        var id = reader.GetInt64(2);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            int a = i * 100 / wordcount;

                            prgbar.Value = a;

                            lblpercent.Content = a.ToString() + "%";
                            txtChap.Content = string.Format("loading 「{0}」: {1} ", i, word);
                        }));
                        // The request asks for the first page of word results from the dictionary
                        // selected by dict.
                        var req = new MaziiRequest() { dict = "javi", page = 1, query = word, type = "word" };
                        var postdata = JsonCommon.CreatePostData(typeof(MaziiRequest), req);
                        var json = JsonConvert.SerializeObject(req);

                        var responsData = await JsonCommon.DoJSONPost(url, postdata, null, false);
                        var res = Newtonsoft.Json.JsonConvert.DeserializeObject<MaziiModel>(responsData.ResponsContent);
                        if (res.found)
                        {
                            var data = res.data.Where(n => n.pushed).FirstOrDefault();
                            var nghia = data.means;
                            var cachdoc = data.phonetic;
                            string strsql = @"UPDATE  [dbo].[dictionary] SET  [nghia] = @nghia, [createdate] = @createdate, cachdoc = @cachdoc, type = @type WHERE id = @id";
                            List<DbParameter> parameters = new List<DbParameter>();
                            parameters.Add(new System.Data.SqlClient.SqlParameter("nghia", nghia[0].mean));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("id", id));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("cachdoc", cachdoc));
                            // A missing kind is stored as an empty string, so the type column gets
                            // "" instead of NULL.
                            parameters.Add(new System.Data.SqlClient.SqlParameter("type", nghia[0].kind == null ? "" : nghia[0].kind));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("createdate", DateTime.Now));
                            db.ExecuteNonQuery(strsql, parameters, CommandType.Text);
                        }

                    }
                    catch (Exception e)
                    {
                    }
                }
                reader.NextResult();

            }
            reader.Close();
        }

        /// <summary>
        /// Builds the kanji1 column for every row from a local kanji list loaded once from a JSON
        /// file before the loop. Each character in the word that the character-class pattern
        /// matches is looked up by its W field, and the h values of the found entries are joined
        /// with 、 in word order. Characters not in the list are skipped, and rows where nothing is
        /// found are left unchanged.
        /// </summary>
        public async Task CachDocKanji(ProgressBar prgbar, Label lblpercent, Label txtChap, bool v)
        {
            //https://mazii.net/api/search

            string sqlcount = @"select count(*) from dictionary";
            System.Data.Common.DbDataReader countreader = db.GetDataReader(sqlcount, null, CommandType.Text);
            countreader.Read();
            wordcount = countreader.GetInt32(0);
            countreader.Close();
            List<DictionaryModel> wordids = new List<DictionaryModel>();
            string sql = @"select word, id from dictionary";
            System.Data.Common.DbDataReader reader = db.GetDataReader(sql, null, CommandType.Text);
            int i = 0;
            var url = @"https://mazii.net/api/search";
            string path = @"D:\Project\Manga News Dokkai\WpfApp1\Data\Kanji.json";
            string kanjicontent = System.IO.File.ReadAllText(path, System.Text.Encoding.UTF8);
            var lstkanji = JsonConvert.DeserializeObject<List<KanjiModel>>(kanjicontent);
            while (reader.HasRows)
            {
                while (reader.Read())
                {
                    try
                    {

                        i++;
                        var word = reader.GetString(0);
                        var id = reader.GetInt64(1);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            int a = i * 100 / wordcount;

                            prgbar.Value = a;

                            lblpercent.Content = a.ToString() + "%";
                            txtChap.Content = string.Format("loading 「{0}」: {1} ", i, word);
                        }));

                        string kanjipattern = "[一-龯]";
                        Regex regex = new Regex(kanjipattern,
                            RegexOptions.IgnoreCase);
                        MatchCollection matches = regex.Matches(word);
                        var mkanji = string.Empty;

                        foreach (Match m in matches)
                        {
                            var _kanji = m.Value;

                            // A linear search over the whole list for each matched character; only
                            // the first entry with that W is used.
                            var txtk = lstkanji.Where(n => n.W == _kanji).FirstOrDefault();
                            if (txtk != null)
                            {
                                if (string.IsNullOrEmpty(mkanji))
                                {
                                    mkanji = txtk.h;
                                }
                                else
                                {
                                    // For example, a word with two matched characters found as "X"
                                    // and "Y" stores "X、Y".
                                    mkanji = mkanji + "、" + txtk.h;
                                }

                            }
                        }
                        if (!string.IsNullOrEmpty(mkanji))
                        {
                            string strsql = @"UPDATE  [dbo].[dictionary] SET  kanji1 = @kanji1, createdate = @createdate WHERE id = @id";
                            List<DbParameter> parameters = new List<DbParameter>();
                            parameters.Add(new System.Data.SqlClient.SqlParameter("kanji1", mkanji));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("id", id));
                            parameters.Add(new System.Data.SqlClient.SqlParameter("createdate", DateTime.Now));
                            db.ExecuteNonQuery(strsql, parameters, CommandType.Text);
                        }

                    }
                    catch (Exception e)
                    {
                    }
                }
                reader.NextResult();

            }
            reader.Close();
        }


    }
}
