/*
 * Static helpers store and read invoice records through ODBC and write return files for another
 * process to pick up. The tables are NOTAS, NFS and CARTA_CORRECAO, plus side tables for e-mail
 * queues, printers, cities and pending updates. Most public methods open their own Mysql
 * connection from a Configs or a regConfig, run one or more statements whose '?' placeholders are
 * bound by position, then close it. Failures are logged through Logs.addLog and turned into false,
 * null or a default value. Several writers insert or update a row keyed on IDNOTA, some mirror
 * status into BancoIntegracao when usaBancoIntegracao_ is set, and file outputs go to a .tmp name
 * that is then renamed over the previous final file.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace BraroLio
{	
	/// <summary>
	/// Every member is static and the class holds no fields. Callers need no instance and no call
	/// order; shared state lives only in the database tables and in the directories named by the
	/// configuration passed in, or fetched through Configs.getConfs() or registros.getConfs().
	/// </summary>
	public class dbNfe
	{
		/// <summary>
		/// Looks up the printer name and copy count stored for idNota in impressora_especifica, the
		/// table written by insertImpressoraEspecificaToDanfe. Only the first row is read, so extra
		/// rows for the same id are ignored.
		/// </summary>
		public static ImpressoraEspecifica getImpressoraEspecifica(string idNota)
		{
			// Created before the try so the catch can still return it. When no row matches, its
			// fields keep whatever the ImpressoraEspecifica constructor sets.
			ImpressoraEspecifica impressora = new ImpressoraEspecifica();
			regConfig cfg = registros.getConfs();
			
			
			try
			{
				string cSql = "";
				DataView dv = null;
				
				// This method uses the regConfig from registros.getConfs(), whose integer port is
				// turned into text here. Most other methods pass Configs.portaBanco_ as it is.
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				cSql =	" SELECT IMPRESSORA, COPIAS FROM impressora_especifica WHERE IDNOTA = ? ";
				dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					if(dv.Count > 0)
					{
						impressora.impressora_ = dv[0]["IMPRESSORA"].ToString();
						// COPIAS is converted through its string form. A NULL column gives an
						// empty string, Convert.ToInt32 throws, and the catch returns the object
						// with impressora_ already filled but copias_ still at its default.
						impressora.copias_ = Convert.ToInt32(dv[0]["COPIAS"].ToString());
					}
					
					dv.Dispose();
				}
				
				mySql.close();
				
				return impressora;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getImpressoraEspecifica()", erro.Message, idNota);
				return impressora;
			}
		}
		
		/// <summary>
		/// Queues an e-mail for a correction letter in three steps. It replaces the EMAIL_NOTAS row
		/// for the note with one holding emailDestinatario, then sets DATA_EMAIL to NULL on the
		/// CARTA_CORRECAO row for this note and event. Returns true only when all three statements
		/// ran; on failure, steps already done stay done.
		/// </summary>
		public static bool insetCCeParaEnvioEmail(string idNota, string idEvento, string emailDestinatario)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			Configs cfg = Configs.getConfs();
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				// Deleting first turns the insert into a replace, so repeated calls leave one
				// address row per prefixed id instead of adding more.
				cSql = " DELETE FROM EMAIL_NOTAS WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				// EMAIL_NOTAS is keyed here by the id with a "#NFe" prefix, e.g. idNota "123" is
				// stored as "#NFe123", while CARTA_CORRECAO below is matched on the bare idNota.
				// The delete and the insert must use the same prefixed form, or the delete misses
				// the earlier row.
				oSql.Parameters.Add("@IDNOTA", OdbcType.Text).Value = "#NFe" + idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				cSql = " INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?,?) ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.Text).Value = "#NFe" + idNota;
				oSql.Parameters.Add("@EMAIL", OdbcType.Text).Value = emailDestinatario;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				cSql = "UPDATE CARTA_CORRECAO SET DATA_EMAIL = NULL WHERE IDNOTA = ? AND IDEVENTO = ?";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				// ODBC binds parameters by position, not by the @ names. idNota must therefore be
				// added before idEvento, matching the order of the two placeholders in the WHERE
				// clause.
				oSql.Parameters.Add("@IDNOTA", OdbcType.Text).Value = idNota;
				oSql.Parameters.Add("@IDEVENTO", OdbcType.Text).Value = idEvento;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insetCCeParaEnvioEmail()", erro.Message, idNota + "\n" + emailDestinatario);
				return false;
			}
		}
		
		/// <summary>
		/// Replaces the NFS_EMAIL row for a service note and sets NFS.DATA_EMAIL to NULL, using the
		/// same delete, insert, update order as the correction-letter variant. The connection
		/// values come in as arguments rather than from Configs, so the caller chooses the
		/// database.
		/// </summary>
		public static bool insertNFSParaEnvioEmail(string idNota, string emailDestinatario, string servidor, string porta, string banco, string usuario, string senha, string protocoloBanco)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(servidor, porta, banco,
				                        usuario, senha, protocoloBanco);
				
				
				
				cSql = " DELETE FROM NFS_EMAIL WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				
				cSql = " INSERT INTO NFS_EMAIL (IDNOTA, EMAIL) VALUES (?,?) ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.Parameters.Add("@EMAIL", OdbcType.VarChar).Value = emailDestinatario;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				cSql = " UPDATE NFS SET DATA_EMAIL = NULL WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				// cSql still holds the text of the statement that was running when the exception
				// occurred, which lets the log show which of the three steps failed.
				Logs.addLog("dbNfe", "insertNFSParaEnvioEmail()", erro.Message, idNota + "\n" + emailDestinatario + "\n" + cSql);
				return false;
			}
		}
		
		/// <summary>
		/// Replaces the EMAIL_NOTAS row for idNota, then clears both DATA_EMAIL and
		/// DATA_EMAIL_CANCELAMENTO on NOTAS. Unlike insetCCeParaEnvioEmail, idNota is used exactly
		/// as passed, with no "#NFe" prefix added, so callers must pass the form already stored in
		/// EMAIL_NOTAS.
		/// </summary>
		public static bool insertNFEParaEnvioEmail(string idNota, string emailDestinatario, string servidor, string porta, string banco, string usuario, string senha, string protocoloBanco)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(servidor, porta, banco,
				                        usuario, senha, protocoloBanco);
				
				
				
				cSql = " DELETE FROM EMAIL_NOTAS WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				
				cSql = " INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?,?) ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.Parameters.Add("@EMAIL", OdbcType.VarChar).Value = emailDestinatario;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				cSql = " UPDATE NOTAS SET DATA_EMAIL = NULL, DATA_EMAIL_CANCELAMENTO = NULL WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertNFEParaEnvioEmail()", erro.Message, idNota + "\n" + emailDestinatario + "\n" + cSql);
				return false;
			}
		}
		
		/// <summary>
		/// Records a submitted note in five steps. It writes a small RECIBO XML file next to the
		/// input files, then inserts the NOTAS row or updates it when the id exists. Next it stores
		/// nRec and, when enabled, mirrors the status to BancoIntegracao. Last, it deletes the
		/// params file when removeArqTemps_ is set. Returns false after logging if any step throws;
		/// steps already done are not undone.
		/// </summary>
		public static bool insertLogNovaEnviada(string idNota, string xmlNota, string nRec, int cStat, string xMotivo, Configs cfg, string cnpj, string xmlAssinado)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			DataView dv = null;
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				// The params file sits in dirInput_ and is named after the note, e.g. idNota "N1"
				// gives dirInput_\N1.params.xml.
				string fileParams  = cfg.dirInput_ + "\\" + idNota + ".params.xml";
				
				string xmlRec = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
				// Built by plain concatenation. Example: nRec "R1", idNota "N1", cStat 7, xMotivo
				// "ok" and cnpj "C" give
				// <RECIBO><NREC>R1</NREC><IDNOTA>N1</IDNOTA><CSTAT>7</CSTAT><XMOTIVO>ok</XMOTIVO><CNPJ>C</CNPJ></RECIBO>
				// after the XML declaration.
				xmlRec =  xmlRec + "<RECIBO><NREC>" + nRec + "</NREC><IDNOTA>" + idNota + "</IDNOTA><CSTAT>" +
					cStat.ToString() + "</CSTAT><XMOTIVO>" + xMotivo +
					"</XMOTIVO><CNPJ>" + cnpj + "</CNPJ></RECIBO>";
				
				// The file is written before any database work, so it exists even if a later
				// statement fails. Only the success path at the end deletes it.
				fileXMLObj file = fileXMLObj.writeXmlFile(fileParams, xmlRec);
				
				
				//verifica se existe a chave na tabela de notas
				cSql = " SELECT IDNOTA, CSTAT FROM NOTAS WHERE IDNOTA = ? ";
				dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					//nao existe então insere
					if(dv.Count == 0)
					{
						
						// A new row receives all seven values. A null idNota or nRec is stored as
						// an empty string because of the ?? fallbacks.
						cSql = " INSERT INTO NOTAS ( IDNOTA, DATA_ENVIO, XMLNOTA, CSTAT, XMOTIVO, NREC, XMLASSINADO ) "
							+ " VALUES ( ?, ?, ?, ?, ?, ?, ? ) ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = xmlNota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@NREC", OdbcType.VarChar).Value = nRec ?? "";
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlAssinado;						
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					else
					{
						//se existe atualiza somente
						
						cSql = " UPDATE NOTAS SET DATA_ENVIO = ?, XMLNOTA = ?, CSTAT = ?, XMOTIVO = ?, XMLASSINADO = ? "
						 	+ " WHERE IDNOTA = ? ";
						
						// The update branch leaves NREC untouched. The separate UPDATE below sets
						// it on both paths, so without that statement an existing row would keep
						// its old receipt number.
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = xmlNota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlAssinado;
						// IDNOTA is added last because its placeholder is the last one in the
						// statement; the Add order must follow the order of the ? marks.
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					
					dv.Dispose();
				}
				
				
				
				//atualiza a nota com o nRec que veio
				cSql = " UPDATE NOTAS SET NREC = ? WHERE IDNOTA = ? ";
				// Runs on both paths after the insert-or-update. On the insert path it rewrites
				// the value just stored; on the update path it is the only place NREC changes.
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@NREC", OdbcType.VarChar).Value = nRec ?? "";
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				// The integration mirror runs before the local connection is closed and receives
				// the status as text, e.g. cStat 7 becomes "7".
				if(cfg.usaBancoIntegracao_)
					BancoIntegracao.UpdateRetornoBancoIntegracao(idNota, cStat.ToString(), xMotivo, cfg);
				
				mySql.close();
				
				
				// Cleanup happens only after every step above has succeeded; an exception leaves
				// the params file on disk.
				if(cfg.removeArqTemps_)
					System.IO.File.Delete(fileParams);
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertLogNovaEnviada()", erro.Message, idNota + "\n" + cSql + "\n" +
				            cfg.servidor_ + "\n" + cfg.banco_ + "\n" + cfg.usuario_);
				
				return false;
			}
		}
		
		/// <summary>
		/// Replaces the EMAIL_NOTAS address for idNota using the global Configs. Nothing is
		/// returned and failures are only logged, so callers cannot tell whether the address was
		/// stored.
		/// </summary>
		public static void insertEMailNota(string idNota, string eMail)
		{
			Configs cfg = Configs.getConfs();
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				// Delete then insert keeps one address row per idNota. Here the id is used as
				// given, with no prefix.
				string cSql = " DELETE FROM EMAIL_NOTAS WHERE IDNOTA = ? ";
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				cSql = " INSERT INTO EMAIL_NOTAS (IDNOTA, EMAIL) VALUES (?, ?) ";
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.Parameters.Add("@EMAIL", OdbcType.Text).Value = eMail;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				mySql.close();
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertEMailNota()", erro.Message, idNota + " " + eMail);
			}
		}
		
		/// <summary>
		/// Parses a printer choice from dados and replaces the impressora_especifica row for
		/// idNota. dados[1] is the printer name and the optional dados[2] the copy count; dados[0]
		/// is not read. Example: {"x", "PRN1", "2"} stores PRN1 with 2 copies, {"x", "PRN1"} stores
		/// PRN1 with -1, and {"x", " ", ""} stores an empty name with -1.
		/// </summary>
		public static void insertImpressoraEspecificaToDanfe(string idNota, string[] dados)
		{
			Configs cfg = Configs.getConfs();
			OdbcCommand oSql = null;
			string impressora = "";
			// -1 is the copy count stored when dados has no third element or that element is
			// blank. zeraDataImpressaoNFE deletes only rows with COPIAS = 0, so rows holding -1
			// survive it.
			int copias = -1;
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				string cSql = " DELETE FROM impressora_especifica WHERE IDNOTA = ? ";
				
				// dados needs at least two elements. A shorter array throws here, before the
				// delete runs, so the existing row is kept.
				if(dados[1].Trim().Length > 0)
					impressora = dados[1];
				
				if(dados.Length > 2 )
				{
					if(dados[2].Trim().Length > 0)
						copias = Convert.ToInt32(dados[2]);
				}
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.Text).Value = idNota;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				cSql = " INSERT INTO impressora_especifica (IDNOTA, IMPRESSORA, COPIAS) VALUES (?, ?, ?) ";
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.Text).Value = idNota;
				oSql.Parameters.Add("@IMPRESSORA", OdbcType.Text).Value = impressora;
				oSql.Parameters.Add("@COPIAS", OdbcType.Int).Value = copias;
				oSql.ExecuteNonQuery();
				oSql.Dispose();		
				
				
				
				mySql.close();
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertImpressoraEspecificaToDanfe()", erro.Message, idNota + " " + impressora);
			}
		}
		
		/// <summary>
		/// Stores a status return for idNota. It first makes sure a NOTAS row exists, creating a
		/// bare one with empty XML fields if needed. It then sets DATA_RETRECIBO to now together
		/// with cStat and the trimmed xMotivo, and mirrors the result to BancoIntegracao when
		/// enabled.
		/// </summary>
		public static bool updateStatusNota(string idNota, int cStat, string xMotivo, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				// xMotivo is cut to its first 2000 characters, e.g. a 2500-character message keeps
				// characters 0 to 1999. A null xMotivo throws here and the method returns false.
				if(xMotivo.Length > 2000)
					xMotivo = xMotivo.Substring(0, 2000);
				
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				//verifica se existe a chave na tabela de notas
				string cSql = " SELECT IDNOTA, XMLNOTA FROM NOTAS WHERE IDNOTA = ? ";
				DataView dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					//nao existe então insere
					if(dv.Count == 0)
					{
						
						string NRec = "";
						
						// NRec is the empty string, so the literal spliced into the statement is
						// ''. Six placeholders are bound for the seven columns.
						cSql = " INSERT INTO NOTAS ( IDNOTA, DATA_ENVIO, XMLNOTA, CSTAT, XMOTIVO, NREC, XMLASSINADO ) "
							+ " VALUES ( ?, ?, ?, ?, ?, '" + NRec + "', ? ) ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = "";
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = "";
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
				}
				
				dv.Dispose();
				
				
				// This update runs whether the row was just created or already existed. The
				// retrieval date, status and message are always written by this statement, not by
				// the insert.
				cSql = " UPDATE NOTAS SET DATA_RETRECIBO = ?, CSTAT = ?, XMOTIVO = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				
				oSql.Parameters.Add("@DATA_RETRECIBO", OdbcType.DateTime).Value = DateTime.Now;
				oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
				oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo.Trim();
				// The id is trimmed here, so an id passed with surrounding spaces is matched in
				// its trimmed form.
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				// Runs after the connection is closed and receives xMotivo after the
				// 2000-character cut but before Trim.
				if(cfg.usaBancoIntegracao_)
					BancoIntegracao.UpdateRetornoBancoIntegracao(idNota, cStat.ToString(), xMotivo, cfg);
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateStatusNota()", erro.Message, idNota);
				return false;
			}
		}
		
		/// <summary>
		/// Returns XMLCANCELAMENTO for idNota. The result is null when no row matches or on error.
		/// It is an empty string when the row exists but the column is NULL, because
		/// DBNull.ToString() yields "".
		/// </summary>
		public static string getXMLCancelamento(string idNota, regConfig cfg)
		{
			string xmlCancelamento = null;
			DataView dv = null;
			string cSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				cSql = " SELECT XMLCANCELAMENTO FROM NOTAS WHERE IDNOTA = ? ";
				
				
				dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					if(dv.Count > 0)
						xmlCancelamento = dv[0]["XMLCANCELAMENTO"].ToString();
				}
				
				dv.Dispose();
				
				mySql.close();
				
				return xmlCancelamento;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXMLCancelamento()", erro.Message, idNota);
				
				return null;
			}
		}
		
		/// <summary>
		/// Same lookup as getXMLCancelamento but for the XMLCANCELAMENTOSIGNED column, with the
		/// same null versus empty-string results.
		/// </summary>
		public static string getXMLCancelamentoSigned(string idNota, regConfig cfg)
		{
			string xmlCancelamento = null;
			DataView dv = null;
			string cSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				cSql = " SELECT XMLCANCELAMENTOSIGNED FROM NOTAS WHERE IDNOTA = ? ";
				
				
				dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					if(dv.Count > 0)
						xmlCancelamento = dv[0]["XMLCANCELAMENTOSIGNED"].ToString();
				}
				
				dv.Dispose();
				
				mySql.close();
				
				return xmlCancelamento;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXMLCancelamentoSigned()", erro.Message, idNota);
				
				return null;
			}
		}
		
		/// <summary>
		/// Writes the cancellation XML onto an existing NOTAS row. No row is created, so an unknown
		/// idNota updates nothing and the method still returns true.
		/// </summary>
		public static bool updateXMLCancelamento(string idNota, string xml, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NOTAS SET XMLCANCELAMENTO = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@XMLCANCELAMENTO", OdbcType.Text).Value = xml;
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateXMLCancelamento()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Stores XMLINUTILIZACAO on an existing NOTAS row. insertRegistroInutilizacao creates such
		/// a row; for a new id it has to run first or this update matches nothing.
		/// </summary>
		public static bool updateXMLInutilizacao(string idNota, string xml, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NOTAS SET XMLINUTILIZACAO = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@XMLINUTILIZACAO", OdbcType.Text).Value = xml;
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateXMLInutilizacao()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// The signed cancellation XML goes into its own column, so the unsigned and signed forms
		/// are kept side by side and read back by separate getters.
		/// </summary>
		public static bool updateXMLCancelamentoSigned(string idNota, string Signedxml, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NOTAS SET XMLCANCELAMENTOSIGNED = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@XMLCANCELAMENTOSIGNED", OdbcType.Text).Value = Signedxml;
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateXMLCancelamentoSigned()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Signed counterpart of updateXMLInutilizacao. It likewise needs the NOTAS row to exist
		/// already.
		/// </summary>
		public static bool updateXMLInutilizacaoSigned(string idNota, string Signedxml, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NOTAS SET XMLINUTILIZACAOSIGNED = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@XMLINUTILIZACAOSIGNED", OdbcType.Text).Value = Signedxml;
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateXMLInutilizacaoSigned()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Inserts a NOTAS row holding only the trimmed id and the current time. It does not look
		/// for an existing row first, so a repeat call either adds a second row or fails on a key
		/// constraint. A failure is logged under the name insertXmlInutilizacao().
		/// </summary>
		public static bool insertRegistroInutilizacao(string idNota, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " INSERT INTO NOTAS (IDNOTA, DATA_ENVIO) VALUES (?,?)";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertXmlInutilizacao()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Saves the processed return XML, trimmed, into XMLPROCRET. geraRetornoConversaoTxt calls
		/// it when cStat is 100, and getXmlProcRetbyIDNota reads the column back.
		/// </summary>
		public static bool updateProcRet(string idNota, string xProcRet, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NOTAS SET XMLPROCRET = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@XMLPROCRET", OdbcType.Text).Value = xProcRet.Trim();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateProcRet()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Applies a status to every NOTAS row that carries receipt nRec, not to one note. The
		/// status is then mirrored to BancoIntegracao by receipt.
		/// </summary>
		public static bool updateRetornoRecibo(string nRec, int cStat, string xMotivo, Configs cfg)
		{
			try
			{
				// Same 2000-character cut as updateStatusNota. The truncated text is what reaches
				// both NOTAS and the integration mirror.
				if(xMotivo.Length > 2000)
					xMotivo = xMotivo.Substring(0, 2000);
				
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NOTAS SET DATA_RETRECIBO = ?, CSTAT = ?, XMOTIVO = ? WHERE NREC = ? ";
				
				OdbcCommand oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@DATA_RETRECIBO", OdbcType.DateTime).Value = DateTime.Now;
				oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
				oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo.Trim();
				oSql.Parameters.Add("@NREC", OdbcType.VarChar).Value = nRec.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				if(cfg.usaBancoIntegracao_)
					BancoIntegracao.UpdateRetornoBancoIntegracaoByNRec(nRec, cStat.ToString(), xMotivo, cfg);
				
				return true;
			}
			catch(Exception erro)
			{
				// There is no note id here, so the log records every input plus the current time.
				Logs.addLog("dbNfe", "updateRetornoRecibo()", erro.Message, "nRec - " + nRec + "\n" +
				            "cStat - " + cStat.ToString() + "\n" + "xMotivo - " + xMotivo + "\n" + "Data_RetRecibo - " +
				            DateTime.Now.ToString());
				
				return false;
			}
		}
		
		/// <summary>
		/// Returns the signed XML of the first NOTAS row with receipt nRec, or null when none
		/// matches or the query fails. The query has no ORDER BY, so with several rows under one
		/// receipt the database decides which comes first.
		/// </summary>
		public static string getXmlAssinadoNotabynRec(string nRec)
		{
			Configs cfg = Configs.getConfs();
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT IDNOTA, XMLASSINADO FROM NOTAS WHERE NREC = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, nRec);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLASSINADO"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlAssinadoNotabynRec()", erro.Message, nRec);
				return null;
			}
		}
		
		/// <summary>
		/// Returns XMLNOTA for IdNota using the global Configs, or null when no row matches or on
		/// error. getVersaoNotabyIDNota relies on this overload.
		/// </summary>
		public static string getXmlNotabyIDNota(string IdNota)
		{
			Configs cfg = Configs.getConfs();
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT XMLNOTA FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLNOTA"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlNotabyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Returns true only when a NOTAS row exists and its CSTAT, compared as text, equals "100".
		/// A missing row, a NULL status or any error gives false.
		/// </summary>
		public static bool isEPECAutorizado(string IdNota)
		{
			Configs cfg = Configs.getConfs();
			
			try
			{
				string cSql = " SELECT CSTAT FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				bool autorizado = false;
				
				if(dv.Count != 0)
					autorizado = dv[0]["CSTAT"].ToString().Equals("100");
				
				dv.Dispose();
				
				mySql.close();
				
				return autorizado;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "isEPECAutorizado()", erro.Message, IdNota);
				return false;
			}
		}
		
		/// <summary>
		/// Overload of getXmlNotabyIDNota for a regConfig, whose integer port is converted to text
		/// for the connection; results and errors behave as in the Configs version.
		/// </summary>
		public static string getXmlNotabyIDNota(string IdNota, regConfig cfg)
		{
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT XMLNOTA FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLNOTA"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlNotabyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Returns the XMLPROCRET stored by updateProcRet for IdNota, or null when no row matches
		/// or on error.
		/// </summary>
		public static string getXmlProcRetbyIDNota(string IdNota)
		{
			Configs cfg = Configs.getConfs();
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT XMLPROCRET FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLPROCRET"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlProcRetbyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// regConfig overload of getXmlProcRetbyIDNota, with the same null-on-miss behaviour.
		/// </summary>
		public static string getXmlProcRetbyIDNota(string IdNota, regConfig cfg)
		{
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT XMLPROCRET FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLPROCRET"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlProcRetbyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Reads the print XML of a service note. The column is aliased to xmlnota and read back as
		/// "XMLNOTA", which works because DataRow column lookup by name ignores case.
		/// </summary>
		public static string getXmlNFS(string IdNota, regConfig cfg)
		{
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT xmlimpressao as xmlnota FROM NFS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLNOTA"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlNFS()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Unlike the other readers, it builds the SQL text itself and hands it to
		/// Mysql.RetornaString, passing the result through unchanged.
		/// </summary>
		public static string getXmlRetornoNFS(string IdNota, regConfig cfg)
		{
			string strRetorno = null;
			
			try
			{
				// Backslashes are doubled first and single quotes second, and the result is placed
				// inside quotes. For example, O'B becomes O''B. A null IdNota becomes an empty
				// literal.
				string cSql = " SELECT XMLRETORNO FROM NFS WHERE IDNOTA = '" + (IdNota ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				strRetorno = mySql.RetornaString(cSql);
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlRetornoNFS()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Returns XMLASSINADO for IdNota using the global Configs, or null when no row matches or
		/// on error.
		/// </summary>
		public static string getXmlAssinadoNotabyIDNota(string IdNota)
		{
			Configs cfg = Configs.getConfs();
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT XMLASSINADO FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLASSINADO"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlAssinadoNotabyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// regConfig overload of getXmlAssinadoNotabyIDNota, with the same results.
		/// </summary>
		public static string getXmlAssinadoNotabyIDNota(string IdNota, regConfig cfg)
		{
			string strRetorno = null;
			
			try
			{
				string cSql = " SELECT XMLASSINADO FROM NOTAS WHERE IDNOTA = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, IdNota);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["XMLASSINADO"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlAssinadoNotabyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Returns the versao attribute of the first infNFe element in the stored XMLNOTA. The XML
		/// comes from getXmlNotabyIDNota, so a missing row gives null XML. That, or a note without
		/// infNFe or without the attribute, throws; every such failure is logged and returns null.
		/// </summary>
		public static string getVersaoNotabyIDNota(string IdNota)
		{
			try
			{
				string Xmlnota = getXmlNotabyIDNota(IdNota);
				XmlDocument XMLDocument = new XmlDocument();
				
				XMLDocument.InnerXml = Xmlnota;
				
				System.Xml.XmlNodeList node = null;
				node = XMLDocument.GetElementsByTagName("infNFe");
				
				string strVersao = node[0].Attributes["versao"].InnerText;
				
				return strVersao;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getVersaoNotabyIDNota()", erro.Message, IdNota);
				return null;
			}
		}
		
		/// <summary>
		/// Produces the final outputs once a return arrives for a note. It finds the note by
		/// receipt when IDNota is null, or by id otherwise, and reads its signed XML and version.
		/// With cStat 100 it stores the return, builds an nfeProc document, and writes it to
		/// dirOutputValneno_ (or hands it to BancoIntegracao) and optionally to the note
		/// repository. Any other cStat produces a fixed-layout text file or an integration update.
		/// Errors are logged with nRec.
		/// </summary>
		public static void geraRetornoConversaoTxt(string xml, string nRec, string xMotivo, string nProt, int cStat, Configs cfg, string IDNota)
		{
			StreamWriter sw = null;
			
			try
			{
				string Idnota = "";
				string xmlAssinado = "";
				
				string cSql = "";
				string valorConsulta = "";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string motivo = "";
				
				if(IDNota == null)
				{
					// Receipt lookup: the first row with this NREC supplies the id used for every
					// output.
					cSql =	" SELECT IDNOTA, XMLASSINADO FROM NOTAS WHERE NREC = ? ";
					valorConsulta = nRec;
					motivo = "Recibo " + nRec + " inexistente";
				}
				else
				{
					// The id lookup uses LIKE with % on both sides, so any stored id containing
					// IDNota matches, e.g. "123" matches "#NFe123". With several matches the first
					// returned row is used.
					cSql =	" SELECT IDNOTA, XMLASSINADO FROM NOTAS WHERE IDNOTA like ? ";
					valorConsulta = "%" + IDNota + "%";
					motivo = "Idnota " + IDNota + " inexistente";
					
					Idnota = IDNota;
				}
				
				DataView dv = consultaParametrizada(mySql, cSql, valorConsulta);
				
				// With no match, the reason is logged and the method stops without writing any
				// file or touching integration.
				if(dv.Count == 0)
				{
					Logs.addLog("dbNfe", "geraRetornoConversaoTxt", motivo, null);
					
					return;
				}
				
				
				
				// The id read from the row replaces the one passed in, so the stored form, with
				// any "#NFe" prefix, drives the rest of the method.
				Idnota = dv[0]["IDNOTA"].ToString();
				xmlAssinado = dv[0]["XMLASSINADO"].ToString();
				
				XmlDocument XMLDocument = new XmlDocument();
				
				XMLDocument.InnerXml = xmlAssinado;
				
				System.Xml.XmlNodeList node = null;
				node = XMLDocument.GetElementsByTagName("infNFe");
				
				// The version is read before the branch split. A signed XML without infNFe throws
				// here, so neither branch writes anything.
				string strVersao = node[0].Attributes["versao"].InnerText;
				
				// updateProcRet opens a connection of its own while this one is still open.
				if(cStat == 100)
					updateProcRet(Idnota, xml, cfg);
				
				dv.Dispose();
				
				mySql.close();
				
				// Output names use the id without "#NFe", e.g. "#NFe123" becomes "123" and the
				// final file is NFe_FINAL_123.xml.
				Idnota = Idnota.Replace("#NFe", "");
				
				if(cStat == 100)
				{
					// Both indexes point at the start of their tags, so the substring below runs
					// from the opening tag up to, but not including, the closing tag. The closing
					// text comes back from cTagProtNFe.
					int posIniProtNFe = xml.IndexOf("<protNFe");
					int posFimProtNFe = xml.IndexOf("</protNFe");
					string cTagProtNFe = "</protNFe>";
					string complemento = "";
					
					// When xml has no protNFe element, the infProt block is used instead, wrapped
					// in a new protNFe with the version of the signed note. Example: for
					// <infProt>X</infProt> and version v the result is <protNFe
					// versao="v">\n<infProt>X</infProt>\n</protNFe>.
					if(posIniProtNFe == -1)
					{
						posIniProtNFe = xml.IndexOf("<infProt");
						posFimProtNFe = xml.IndexOf("</infProt");
						
						complemento = "<protNFe versao=\"" + strVersao + "\">\n";
						cTagProtNFe = "</infProt>\n</protNFe>";
					}
					
					// If neither tag is present, both indexes are -1 and Substring throws. The
					// catch then ends the method with nothing written.
					string xmlProtNFe = complemento + xml.Substring(posIniProtNFe, posFimProtNFe - posIniProtNFe) + cTagProtNFe;
					
					
					// The signed NFe is cut from "<NFe" to just before "</NFe", dropping any outer
					// wrapper and the closing tag. The concatenation below puts the tag back as
					// "\n</NFe>\n".
					posIniProtNFe = xmlAssinado.IndexOf("<NFe");
					posFimProtNFe = xmlAssinado.IndexOf("</NFe");
					xmlAssinado = xmlAssinado.Substring(posIniProtNFe, posFimProtNFe - posIniProtNFe);
					
					// The nfeProc root gets the same version as infNFe and holds the NFe followed
					// by protNFe.
					xmlAssinado = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><nfeProc xmlns=\"http://www.portalfiscal.inf.br/nfe\" " +
						"versao=\"" + strVersao + "\">" +
						xmlAssinado +
						"\n</NFe>\n" +
						xmlProtNFe + "</nfeProc>";
					
					// Parsing the assembled text checks that it is well-formed XML. A malformed
					// result throws here, before any file is written or integration is called.
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					doc.InnerXml = xmlAssinado;
					
					// grava nota convertida
					if(!cfg.usaBancoIntegracao_)
					{
						// The XML is written as UTF-8 without a byte order mark, first to a .tmp
						// name. The final name appears only through the rename, so the output
						// directory never shows a partly written file under that name.
						sw = new StreamWriter(cfg.dirOutputValneno_ + "\\NFe_FINAL_" + Idnota + ".xml.tmp", false, new System.Text.UTF8Encoding(false));
						sw.WriteLine(xmlAssinado);
						sw.Close();
						

						if(Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirOutputValneno_ + "\\NFe_FINAL_" + Idnota + ".xml"))
							Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirOutputValneno_ + "\\NFe_FINAL_" + Idnota + ".xml");
						
						// RenameFile takes a bare file name as its second argument and keeps the
						// source directory, so the final file lands next to the .tmp.
						Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirOutputValneno_ + "\\NFe_FINAL_" + Idnota + ".xml.tmp", "NFe_FINAL_" + Idnota + ".xml");
					}
					else
					{
						// With integration on, nothing is written to dirOutputValneno_. The
						// status, the authorized XML and the extra-directory copy all go through
						// BancoIntegracao.
						BancoIntegracao.UpdateRetornoBancoIntegracao(Idnota, cStat.ToString(), xMotivo, cfg);
						BancoIntegracao.UpdateXmlAutorizado(Idnota, xmlAssinado, cfg);
						BancoIntegracao.geraXMLProcessamentoDiretorioAdicional(Idnota, xmlAssinado, cfg);
					}
					
					// The repository copy does not depend on the integration setting. It is named
					// NFe<id>-procNfe.xml and uses the same tmp-then-rename steps.
					if(cfg.usaRepositorioDeNotas_)
					{
						sw = new StreamWriter(cfg.dirRepositorioDeNotas_ + "\\NFe" + Idnota + "-procNfe.xml.tmp", false, new System.Text.UTF8Encoding(false));
						sw.WriteLine(xmlAssinado);
						sw.Close();
						

						if(Microsoft.VisualBasic.FileIO.FileSystem.FileExists(cfg.dirRepositorioDeNotas_ + "\\NFe" + Idnota + "-procNfe.xml"))
							Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(cfg.dirRepositorioDeNotas_ + "\\NFe" + Idnota + "-procNfe.xml");
						
						Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(cfg.dirRepositorioDeNotas_ + "\\NFe" + Idnota + "-procNfe.xml.tmp", "NFe" + Idnota + "-procNfe.xml");
					}
				}
				else
				{
					// retorno conforme modelo antigo
					DateTime dtConsulta = DateTime.Now;
					
					// The timestamp concatenates year, month, day, hour, minute and second of the
					// current time, each passed through completNumber with widths 4, 2, 2, 2, 2
					// and 2.
					string dtConsultaFormatada = FuncoesAuxiliares.completNumber(dtConsulta.Year, 4) +
						FuncoesAuxiliares.completNumber(dtConsulta.Month, 2) +
						FuncoesAuxiliares.completNumber(dtConsulta.Day, 2) +
						FuncoesAuxiliares.completNumber(dtConsulta.Hour, 2) +
						FuncoesAuxiliares.completNumber(dtConsulta.Minute, 2) +
						FuncoesAuxiliares.completNumber(dtConsulta.Second, 2);

					string xmlRetorno1 = "";
					
					// Each line starts with a three-character record code, 100 through 240, and
					// the text ends with 999. geraNFE_RET and geraRetornoTxtNfs build the same
					// layout.
					xmlRetorno1 = xmlRetorno1 + "100" + "\r\n";
					xmlRetorno1 = xmlRetorno1 + "200" + "MSGSAS" + "\r\n";
					xmlRetorno1 = xmlRetorno1 + "210" + FuncoesAuxiliares.completString(" ", 123) + Idnota + "\r\n";
					xmlRetorno1 = xmlRetorno1 + "220" + "\r\n";
					// Here nProt goes through completString with 15, whereas geraNFE_RET writes
					// nProt as given.
					xmlRetorno1 = xmlRetorno1 + "230" + FuncoesAuxiliares.completString(nProt, 15) + "\r\n";
					xmlRetorno1 = xmlRetorno1 + "240" + FuncoesAuxiliares.completString(" ", 53) + dtConsultaFormatada
						+ FuncoesAuxiliares.completString(" ", 26) + ("" + cStat) + FuncoesAuxiliares.completString(" ", 9) + xMotivo + "\r\n";
					xmlRetorno1 = xmlRetorno1 + "999";
					
					
					if(!cfg.usaBancoIntegracao_)
					{
						string tmpPath = cfg.dirOutputValneno_ + "\\NFe_RET_" + Idnota + ".tmp";
						string fileName = "NFe_RET_" + Idnota + ".txt";
						
						// The text file uses Encoding.Default, the system ANSI code page on .NET
						// Framework, unlike the UTF-8 XML outputs.
						sw = new StreamWriter(tmpPath, false, System.Text.Encoding.Default);
						sw.WriteLine(xmlRetorno1);
						
						sw.Close();
						
						// An older final file is removed first so the rename cannot collide with
						// it.
						if(System.IO.File.Exists(cfg.dirOutputValneno_ + "\\" + fileName))
							System.IO.File.Delete(cfg.dirOutputValneno_ + "\\" + fileName);
						
						Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(tmpPath, fileName);
					}
					else
					{
						BancoIntegracao.UpdateRetornoBancoIntegracao(Idnota, cStat.ToString(), xMotivo, cfg);
					}
				}
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "geraRetornoConversaoTxt()", erro.Message, nRec);
			}
		}
		
		/// <summary>
		/// Inserts or updates the NOTAS row for a note sent in contingency, storing the four DPEC
		/// values with the XML and status. NREC and XMLASSINADO are not written by either branch.
		/// When enabled, the status is then mirrored to BancoIntegracao.
		/// </summary>
		public static bool insertNotaContigencia(string idNota, string xmlNota, int cStat, string xMotivo, Configs cfg, string cnpj,
		                                         string dhRegDPEC, string nRegDPEC, string envDPEC, string retDPEC)
		{
			try
			{
				string cSql = "";
				OdbcCommand oSql = null;
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				//verifica se existe a chave na tabela de notas
				cSql = " SELECT IDNOTA, CSTAT FROM NOTAS WHERE IDNOTA = ? ";
				DataView dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					//nao existe então insere
					if(dv.Count == 0)
					{
						
						cSql = " INSERT INTO NOTAS ( IDNOTA, DATA_ENVIO, XMLNOTA, CSTAT, XMOTIVO, dhRegDPEC, nRegDPEC, envDPEC, retDPEC ) "
							+ " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = xmlNota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@dhRegDPEC", OdbcType.Text).Value = dhRegDPEC;
						oSql.Parameters.Add("@nRegDPEC", OdbcType.Text).Value = nRegDPEC;
						oSql.Parameters.Add("@envDPEC", OdbcType.Text).Value = envDPEC;
						oSql.Parameters.Add("@retDPEC", OdbcType.Text).Value = retDPEC;
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					else
					{
						//se existe atualiza somente
						
						cSql = " UPDATE NOTAS SET DATA_ENVIO = ?, XMLNOTA = ?, CSTAT = ?, XMOTIVO = ?, dhRegDPEC = ?, nRegDPEC = ?, envDPEC = ?, retDPEC = ? "
						 	+ " WHERE IDNOTA = ? ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = xmlNota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@dhRegDPEC", OdbcType.Text).Value = dhRegDPEC;
						oSql.Parameters.Add("@nRegDPEC", OdbcType.Text).Value = nRegDPEC;
						oSql.Parameters.Add("@envDPEC", OdbcType.Text).Value = envDPEC;
						oSql.Parameters.Add("@retDPEC", OdbcType.Text).Value = retDPEC;
						// The id is added last to match the last placeholder, in the WHERE clause.
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					
					dv.Dispose();
				}
				
				if(cfg.usaBancoIntegracao_)
					BancoIntegracao.UpdateRetornoBancoIntegracao(idNota, cStat.ToString(), xMotivo, cfg);
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertNotaContigencia()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Adds idNota to ATUALIZANOTAS unless it is already there. Repeated calls leave a single
		/// row and all return true.
		/// </summary>
		public static bool insertNotaParaAtualizacao(string idNota, Configs cfg)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			DataView dv = null;
			Mysql mySql = null;
			
			try
			{
				mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                  cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				//verifica se existe a chave na tabela de notas
				cSql = " SELECT IDNOTA FROM ATUALIZANOTAS WHERE IDNOTA = ? ";
				dv = consultaParametrizada(mySql, cSql, idNota);
				
				// An existing entry returns true at once after disposing the view and closing the
				// connection; no second row is added.
				if (dv.Count > 0)
				{
					dv.Dispose();
					mySql.close();
					
					return true;
				}
				
				
				cSql = " INSERT INTO ATUALIZANOTAS ( IDNOTA ) VALUES ( ? )";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertNotaParaAtualizacao()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Sets DATA_IMPRESSAO to NULL on every CARTA_CORRECAO row for idNota, across all of its
		/// events. A non-null reg supplies the connection; otherwise the global Configs is used.
		/// </summary>
		public static bool zeraDataImpressaoCCE(string idNota, regConfig reg)
		{
			Configs CFG = Configs.getConfs();
			
			try
			{
				string cSql = "";
				OdbcCommand oSql = null;
				
				Mysql mySql = null;
				if (reg != null)
					mySql = new Mysql(reg.servidor_, Convert.ToString(reg.porta_), reg.banco_, reg.usuario_, reg.senha_, reg.protocoloBanco_);
				else
					mySql = new Mysql(CFG.servidor_, CFG.portaBanco_, CFG.banco_, CFG.usuario_, CFG.senha_, CFG.protocoloBanco_);
				
				
				cSql = " UPDATE CARTA_CORRECAO SET DATA_IMPRESSAO = NULL "
					+ " WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "zeraDataImpressaoCCE()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Resets DATA_IMPRESSAO on NOTAS and removes the note's impressora_especifica rows whose
		/// COPIAS is 0. Rows with any other count stay, including the -1 default from
		/// insertImpressoraEspecificaToDanfe. reg chooses the connection as in
		/// zeraDataImpressaoCCE.
		/// </summary>
		public static bool zeraDataImpressaoNFE(string idNota, regConfig reg)
		{
			Configs CFG = Configs.getConfs();
			
			try
			{
				string cSql = "";
				OdbcCommand oSql = null;
				
				Mysql mySql = null;
				if (reg != null)
					mySql = new Mysql(reg.servidor_, Convert.ToString(reg.porta_), reg.banco_, reg.usuario_, reg.senha_, reg.protocoloBanco_);
				else
					mySql = new Mysql(CFG.servidor_, CFG.portaBanco_, CFG.banco_, CFG.usuario_, CFG.senha_, CFG.protocoloBanco_);
				
				
				cSql = " UPDATE NOTAS SET DATA_IMPRESSAO = NULL "
					+ " WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				cSql = " DELETE FROM impressora_especifica "
					+ " WHERE IDNOTA = ? and COPIAS = 0";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "zeraDataImpressaoNota()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Sets NFS.DATA_IMPRESSAO to NULL for idNota, with the same choice between reg and the
		/// global Configs.
		/// </summary>
		public static bool zeraDataImpressaoNFS(string idNota, regConfig reg)
		{
			Configs CFG = Configs.getConfs();
			
			try
			{
				string cSql = "";
				OdbcCommand oSql = null;
				
				Mysql mySql = null;
				if (reg != null)
					mySql = new Mysql(reg.servidor_, Convert.ToString(reg.porta_), reg.banco_, reg.usuario_, reg.senha_, reg.protocoloBanco_);
				else
					mySql = new Mysql(CFG.servidor_, CFG.portaBanco_, CFG.banco_, CFG.usuario_, CFG.senha_, CFG.protocoloBanco_);
				
				
				cSql = " UPDATE NFS SET DATA_IMPRESSAO = NULL "
					+ " WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "zeraDataImpressaoNFS()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Inserts or updates the NFS row for a service note with the full set of submission data.
		/// cStat is a string here and is bound as text, whereas NOTAS status is bound as an
		/// integer. Unlike insertLogNovaEnviada there is no params file and no integration mirror.
		/// </summary>
		public static bool insertLogLotNfsEnviado(string idNota, string xmlNota, string nRec, string cStat, string xMotivo, Configs cfg, string cpf_cnpj, string xmlAssinado,
		                                       string protocolo, string inscricaoMunicipal, string xmlRetorno)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			DataView dv = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				//verifica se existe a chave na tabela de notas
				cSql = " SELECT IDNOTA, CSTAT FROM NFS WHERE IDNOTA = ? ";
				dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					//nao existe então insere
					if(dv.Count == 0)
					{
						// On insert, a null idNota or nRec becomes an empty string. The update
						// below binds nRec without that fallback.
						cSql = " INSERT INTO NFS ( IDNOTA, DATA_ENVIO, XMLNOTA, CSTAT, XMOTIVO, NREC, XMLASSINADO, PROTOCOLO, CPF_CNPJ, INSCRICAOMUNICIPAL, XMLRETORNO ) "
							+ " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = xmlNota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Text).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@NREC", OdbcType.VarChar).Value = nRec ?? "";
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlAssinado;
						oSql.Parameters.Add("@PROTOCOLO", OdbcType.Text).Value = protocolo;
						oSql.Parameters.Add("@CPF_CNPJ", OdbcType.Text).Value = cpf_cnpj;
						oSql.Parameters.Add("@INSCRICAOMUNICIPAL", OdbcType.Text).Value = inscricaoMunicipal;
						oSql.Parameters.Add("@XMLRETORNO", OdbcType.Text).Value = xmlRetorno;
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					else
					{
						//se existe atualiza somente
						
						cSql = " UPDATE NFS SET DATA_ENVIO = ?, XMLNOTA = ?, CSTAT = ?, XMOTIVO = ?, XMLASSINADO = ?, NREC = ?, PROTOCOLO = ?, CPF_CNPJ = ?, INSCRICAOMUNICIPAL = ?, XMLRETORNO = ? "
							+ " WHERE IDNOTA = ? ";
						
						// This update sets NREC itself, so no separate receipt update follows as
						// in insertLogNovaEnviada. Its placeholder order differs from the insert,
						// with NREC after XMLASSINADO, and the Add calls follow that order.
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = xmlNota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Text).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlAssinado;
						oSql.Parameters.Add("@NREC", OdbcType.Text).Value = nRec;
						oSql.Parameters.Add("@PROTOCOLO", OdbcType.Text).Value = protocolo;
						oSql.Parameters.Add("@CPF_CNPJ", OdbcType.Text).Value = cpf_cnpj;
						oSql.Parameters.Add("@INSCRICAOMUNICIPAL", OdbcType.Text).Value = inscricaoMunicipal;
						oSql.Parameters.Add("@XMLRETORNO", OdbcType.Text).Value = xmlRetorno;
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					
					dv.Dispose();
				}
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertLogLotNfsEnviado()", erro.Message, idNota + "\n" + cSql + "\n" +
				            cfg.servidor_ + "\n" + cfg.banco_ + "\n" + cfg.usuario_);
				
				return false;
			}
		}
		
		/// <summary>
		/// Adds an address for a service note, with both values trimmed. It does not delete earlier
		/// rows first as insertNFSParaEnvioEmail does, so two calls for one note leave two rows
		/// unless the table forbids it. A null idNota or email throws on Trim and returns false.
		/// </summary>
		public static bool insertEmailNFS(string idNota, string email, Configs cfg)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				cSql = " INSERT INTO NFS_EMAIL ( IDNOTA, EMAIL ) "
					+ " VALUES ( ?, ? ) ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.Text).Value = idNota.Trim();
				oSql.Parameters.Add("@EMAIL", OdbcType.Text).Value = email.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertEmailNFS()", erro.Message, idNota + "\n" + cSql + "\n" +
				            cfg.servidor_ + "\n" + cfg.banco_ + "\n" + cfg.usuario_);
				
				return false;
			}
		}
		
		/// <summary>
		/// Writes the fixed-layout return text for a note, or updates BancoIntegracao instead when
		/// integration is on. entrada set to true writes to dirOutputNfeEntrada_; false writes to
		/// dirOutputValneno_. Returns false if anything throws.
		/// </summary>
		public static bool geraNFE_RET(string IdNota, string nProt, string cStat, string xMotivo, bool entrada)
		{
			Configs cfg = Configs.getConfs();
			
			string nfeRetorno = "";
			
			
			try
			{
				// Only '#' is removed, so "#NFe123" becomes "NFe123". geraRetornoConversaoTxt
				// strips the whole "#NFe", so its files for the same note are named with "123".
				IdNota = IdNota.Replace("#", "");

				DateTime dtConsulta = DateTime.Now;
				
				string dtConsultaFormatada = FuncoesAuxiliares.completNumber(dtConsulta.Year, 4)              +
					FuncoesAuxiliares.completNumber(dtConsulta.Month, 2)             +
					FuncoesAuxiliares.completNumber(dtConsulta.Day, 2)               +
					FuncoesAuxiliares.completNumber(dtConsulta.Hour, 2)              +
					FuncoesAuxiliares.completNumber(dtConsulta.Minute, 2)            +
					FuncoesAuxiliares.completNumber(dtConsulta.Second, 2);
				
				nfeRetorno = nfeRetorno + "100" + "\r\n";
				nfeRetorno = nfeRetorno + "200" + "MSGSAS" + "\r\n";
				// The id follows the text produced by completString(" ", 123) on the 210 line, as
				// in the other return-text builders.
				nfeRetorno = nfeRetorno + "210" + FuncoesAuxiliares.completString(" ", 123) + IdNota + "\r\n";
				nfeRetorno = nfeRetorno + "220" + "\r\n";
				nfeRetorno = nfeRetorno + "230" + nProt + "\r\n";
				nfeRetorno = nfeRetorno + "240" + FuncoesAuxiliares.completString(" ", 53) + dtConsultaFormatada
					+ FuncoesAuxiliares.completString(" ", 26) + cStat + FuncoesAuxiliares.completString(" ", 9) + xMotivo + "\r\n";
				nfeRetorno = nfeRetorno + "999";
				
				string dirOutput = "";
				if (!entrada)
					dirOutput = cfg.dirOutputValneno_;
				else
					dirOutput = cfg.dirOutputNfeEntrada_;
				
				// Example: IdNota "#NFe123" gives dirOutput\NFe_RET_NFe123.tmp, which is renamed
				// to NFe_RET_NFe123.txt.
				string tmpPath = dirOutput + "\\NFe_RET_" + IdNota + ".tmp";
				string fileName = "NFe_RET_" + IdNota + ".txt";
				
				if(!cfg.usaBancoIntegracao_)
				{

					// A .tmp left over from an earlier run is removed before writing.
					if(System.IO.File.Exists(dirOutput + "\\NFe_RET_" + IdNota + ".tmp"))
						System.IO.File.Delete(dirOutput + "\\NFe_RET_" + IdNota + ".tmp");
					
					StreamWriter sw = new StreamWriter(tmpPath, false, System.Text.Encoding.Default);
					sw.WriteLine(nfeRetorno);
					
					sw.Close();
					
					if(System.IO.File.Exists(dirOutput + "\\" + fileName))
						System.IO.File.Delete(dirOutput + "\\" + fileName);
					
					Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(tmpPath, fileName);
				}
				else
				{
					// The integration path receives the id after the '#' removal.
					BancoIntegracao.UpdateRetornoBancoIntegracao(IdNota, cStat.ToString (), xMotivo, cfg);
				}
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "geraNFE_RET()", erro.Message, IdNota);
				
				return false;
			}
		}
		
		public static bool geraCCE_RET(string IdNota, string idEvento, int cStat, string xMotivo)
		{
			Configs cfg = Configs.getConfs();
			
			string retorno = "";
			
			
			try
			{
				retorno = retorno + "100" + IdNota + "\r\n";
				retorno = retorno + "200" + idEvento + "\r\n";
				retorno = retorno + "210" + cStat.ToString () + "\r\n";
				retorno = retorno + "220" + xMotivo + "\r\n";
				retorno = retorno + "999";
				
				string dirOutput = cfg.dirOutputValneno_;
				// The file is named by event id. Two events of one note get separate files, and a
				// second return for the same event replaces the first.
				string tmpPath = dirOutput + "\\CCe_RET_" + idEvento + ".tmp";
				string fileName = "CCe_RET_" + idEvento + ".txt";
				
				if(System.IO.File.Exists(dirOutput + "\\CCe_RET_" + idEvento + ".tmp"))
					System.IO.File.Delete(dirOutput + "\\CCe_RET_" + idEvento + ".tmp");
				
				StreamWriter sw = new StreamWriter(tmpPath, false, System.Text.Encoding.Default);
				sw.WriteLine(retorno);
				
				sw.Close();
				
				if(System.IO.File.Exists(dirOutput + "\\" + fileName))
					System.IO.File.Delete(dirOutput + "\\" + fileName);
				
				Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(tmpPath, fileName);

				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "geraCCe_RET()", erro.Message, IdNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Service-note version of the return text, named PS_NFe_RET_&lt;id&gt;.txt after '#' is
		/// removed from the id. It always goes to dirOutputValneno_.
		/// </summary>
		public static bool geraRetornoTxtNfs(string IdNota, string nProt, string cStat, string xMotivo, string xmlCancelamento)
		{
			Configs cfg = Configs.getConfs();
			
			string nfeRetorno = "";
			
			
			try
			{
				IdNota = IdNota.Replace("#", "");

				DateTime dtConsulta = DateTime.Now;
				
				string dtConsultaFormatada = FuncoesAuxiliares.completNumber(dtConsulta.Year, 4) +
					FuncoesAuxiliares.completNumber(dtConsulta.Month, 2) +
					FuncoesAuxiliares.completNumber(dtConsulta.Day, 2) +
					FuncoesAuxiliares.completNumber(dtConsulta.Hour, 2) +
					FuncoesAuxiliares.completNumber(dtConsulta.Minute, 2) +
					FuncoesAuxiliares.completNumber(dtConsulta.Second, 2);
				
				nfeRetorno = nfeRetorno + "100" + "\r\n";
				nfeRetorno = nfeRetorno + "200" + "MSGSAS" + "\r\n";
				nfeRetorno = nfeRetorno + "210" + FuncoesAuxiliares.completString(" ", 123) + IdNota + "\r\n";
				nfeRetorno = nfeRetorno + "220" + "\r\n";
				nfeRetorno = nfeRetorno + "230" + nProt + "\r\n";
				nfeRetorno = nfeRetorno + "240" + FuncoesAuxiliares.completString(" ", 53) + dtConsultaFormatada
					+ FuncoesAuxiliares.completString(" ", 26) + cStat + FuncoesAuxiliares.completString(" ", 9) + xMotivo + "\r\n";
				nfeRetorno = nfeRetorno + "999";
				
				// A null xmlCancelamento leaves the text ending in 999. Otherwise the XML follows
				// after a bare \n, while the layout lines end in \r\n.
				if (xmlCancelamento != null)
					nfeRetorno = nfeRetorno + "\n" + xmlCancelamento;

				string dirOutput = cfg.dirOutputValneno_;
				string tmpPath = dirOutput + "\\PS_NFe_RET_" + IdNota + ".tmp";
				string fileName = "PS_NFe_RET_" + IdNota + ".txt";
				
				if(System.IO.File.Exists(dirOutput + "\\PS_NFe_RET_" + IdNota + ".tmp"))
					System.IO.File.Delete(dirOutput + "\\PS_NFe_RET_" + IdNota + ".tmp");
				
				StreamWriter sw = new StreamWriter(tmpPath, false, System.Text.Encoding.Default);
				sw.WriteLine(nfeRetorno);
				
				sw.Close();
				
				if(System.IO.File.Exists(dirOutput + "\\" + fileName))
					System.IO.File.Delete(dirOutput + "\\" + fileName);
				
				Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(tmpPath, fileName);

				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "geraRetornoTxtNfs()", erro.Message, IdNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Same ensure-row-then-update order as updateStatusNota but on NFS. cStat is bound as
		/// text, there is no 2000-character cut and no integration mirror.
		/// </summary>
		public static bool updateStatusNFS(string idNota, string cStat, string xMotivo, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				//verifica se existe a chave na tabela de notas
				string cSql = " SELECT IDNOTA, XMLNOTA FROM NFS WHERE IDNOTA = ? ";
				DataView dv = consultaParametrizada(mySql, cSql, idNota);
				
				if (dv != null)
				{
					//nao existe então insere
					if(dv.Count == 0)
					{
						
						string NRec = "";
						
						// As in updateStatusNota, the NREC literal is '' and six placeholders are
						// bound.
						cSql = " INSERT INTO NFS ( IDNOTA, DATA_ENVIO, XMLNOTA, CSTAT, XMOTIVO, NREC, XMLASSINADO ) "
							+ " VALUES ( ?, ?, ?, ?, ?, '" + NRec + "', ? ) ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota ?? "";
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLNOTA", OdbcType.Text).Value = "";
						oSql.Parameters.Add("@CSTAT", OdbcType.Text).Value = cStat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo;
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = "";
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
				}
				
				dv.Dispose();
				
				
				cSql = " UPDATE NFS SET DATA_RETRECIBO = ?, CSTAT = ?, XMOTIVO = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				
				oSql.Parameters.Add("@DATA_RETRECIBO", OdbcType.DateTime).Value = DateTime.Now;
				oSql.Parameters.Add("@CSTAT", OdbcType.Text).Value = cStat;
				oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xMotivo.Trim();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateStatusNFS()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Stores the print XML that getXmlNFS reads back. Errors are only logged, and nothing is
		/// returned.
		/// </summary>
		public static void updateXMLImpressaoNfs(string idNota, string xmlImpressao, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " UPDATE NFS SET XMLIMPRESSAO = ? WHERE IDNOTA = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Add("@XMLIMPRESSAO", OdbcType.Text).Value = xmlImpressao;
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota.Trim();
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				mySql.close();
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateXMLImpressaoNfs()", erro.Message, idNota);
			}
		}
		
		/// <summary>
		/// Inserts or updates a CARTA_CORRECAO row keyed by the pair (IDNOTA, IDEVENTO), including
		/// nProt. updateCartaCorrecao is the insert-only variant without nProt that also mirrors to
		/// BancoIntegracao. Failures here are logged under updateCartaCorrecao().
		/// </summary>
		public static bool updateCartaCorrecaoOld(string idNota, string idEvento, string xmlnota, int cstat, string xmotivo,
		                                       int cstat_cc, string xmotivo_cc, string xmlretorno, string nProt, Configs cfg)
		{
			OdbcCommand oSql = null;
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				
				//verifica se existe a chave na tabela de notas
				string cSql = " SELECT IDNOTA, IDEVENTO FROM CARTA_CORRECAO WHERE IDNOTA = ? AND IDEVENTO = ? ";
				
				// The two values bind to the two placeholders in order: idNota to IDNOTA, then
				// idEvento to IDEVENTO.
				DataView dv = consultaParametrizada(mySql, cSql, idNota, idEvento);
				
				if (dv != null)
				{
					//nao existe então insere
					if(dv.Count == 0)
					{
						cSql = " INSERT INTO CARTA_CORRECAO ( IDNOTA, IDEVENTO, DATA_ENVIO, XMLASSINADO, CSTAT, XMOTIVO, CSTAT_CC, XMOTIVO_CC, XMLRETORNO, NPROT ) "
							+ " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
						oSql.Parameters.Add("@IDEVENTO", OdbcType.VarChar).Value = idEvento;
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlnota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cstat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xmotivo;
						oSql.Parameters.Add("@CSTAT_CC", OdbcType.Int).Value = cstat_cc;
						oSql.Parameters.Add("@XMOTIVO_CC", OdbcType.Text).Value = xmotivo_cc;
						oSql.Parameters.Add("@XMLRETORNO", OdbcType.Text).Value = xmlretorno;
						oSql.Parameters.Add("@NPROT", OdbcType.VarChar).Value = nProt;
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					else
					{
						//se existe atualiza somente
						
						cSql = " UPDATE CARTA_CORRECAO SET DATA_ENVIO = ?, XMLASSINADO = ?, CSTAT = ?, XMOTIVO = ? " +
							",  CSTAT_CC = ?, XMOTIVO_CC = ?, XMLRETORNO = ?, NPROT = ? "
							+ " WHERE IDNOTA = ? AND IDEVENTO = ? ";
						
						oSql = mySql.getStatement(cSql);
						oSql.Parameters.Clear();
						oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
						oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlnota;
						oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cstat;
						oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xmotivo;
						oSql.Parameters.Add("@CSTAT_CC", OdbcType.Int).Value = cstat_cc;
						oSql.Parameters.Add("@XMOTIVO_CC", OdbcType.Text).Value = xmotivo_cc;
						oSql.Parameters.Add("@XMLRETORNO", OdbcType.Text).Value = xmlretorno;
						oSql.Parameters.Add("@NPROT", OdbcType.Text).Value = nProt;
						oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
						oSql.Parameters.Add("@IDEVENTO", OdbcType.VarChar).Value = idEvento;
						oSql.ExecuteNonQuery();
						oSql.Dispose();
					}
					
					dv.Dispose();
				}
				
				
				
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateCartaCorrecao()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Builds a procEventoNFe document from a signed event and its return without using the
		/// database. The inner XML of the first evento is rewrapped in a new evento with a fixed
		/// namespace and versao 1.00, followed by the inner XML of the first retEvento. On failure
		/// it returns whatever was built so far; a missing retEvento yields text ending after
		/// &lt;/evento&gt;.
		/// </summary>
		public static string getXmlProcCCeByXml(string xmlAssinadoCCe, string xmlRetornoCCe, string idNota)
		{
			string xmlRetorno = "";
			
			try
			{
				XmlDocument doc = new XmlDocument();
				// Only a declaration written exactly as <?xml version="1.0" encoding="UTF-8"?> is
				// removed; any other spelling reaches the parser unchanged.
				doc.InnerXml = xmlAssinadoCCe.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
				
				XmlNode evento = doc.GetElementsByTagName("evento")[0];
				
				
				xmlRetorno = "<procEventoNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n";
				xmlRetorno += "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n";
				xmlRetorno += evento.InnerXml;
				xmlRetorno += "</evento>\n";
				
				
				// The same XmlDocument is reused. Setting InnerXml replaces the event document,
				// and evento's inner XML has already been copied into the string.
				doc.InnerXml = xmlRetornoCCe.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
				
				XmlNode retEvento = doc.GetElementsByTagName("retEvento")[0];
				
				xmlRetorno += "<retEvento versao=\"1.00\">\n";
				xmlRetorno += retEvento.InnerXml;
				xmlRetorno += "</retEvento>\n";
				xmlRetorno += "</procEventoNFe>";
				
				return xmlRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlProcCCeByXml()", erro.Message, idNota);
				
				return xmlRetorno;
			}
		}
		
		/// <summary>
		/// Copies the connection fields of Configs into a new regConfig and delegates to the
		/// regConfig overload. The port string is parsed here, outside any try. A non-numeric
		/// portaBanco_ therefore throws FormatException to the caller instead of being logged.
		/// </summary>
		public static string getXmlProcCCe(string idNota, string idEvento, Configs cfg)
		{
			regConfig regCfg = new regConfig();
			regCfg.servidor_ = cfg.servidor_;
			regCfg.banco_ = cfg.banco_;
			regCfg.porta_ = Convert.ToInt32(cfg.portaBanco_);
			regCfg.usuario_ = cfg.usuario_;
			regCfg.senha_ = cfg.senha_;
			regCfg.protocoloBanco_ = cfg.protocoloBanco_;
			
			return getXmlProcCCe(idNota, idEvento, regCfg);
		}
		
		/// <summary>
		/// Database version of getXmlProcCCeByXml. It reads the signed event and the return for
		/// (idNota, idEvento), but only when CSTAT_CC is 135, and wraps them the same way. Returns
		/// an empty string when no row qualifies; an error partway through returns what had been
		/// built.
		/// </summary>
		public static string getXmlProcCCe(string idNota, string idEvento, regConfig cfg)
		{
			string xmlRetorno = "";
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.porta_.ToString(), cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				string cSql = " SELECT XMLASSINADO, XMLRETORNO FROM CARTA_CORRECAO WHERE IDNOTA = ? " +
					"AND IDEVENTO = ? AND CSTAT_CC = 135";
				
				DataView dv = consultaParametrizada(mySql, cSql, idNota, idEvento);
				if (dv != null)
				{
					if (dv.Count > 0)
					{
						XmlDocument doc = new XmlDocument();
						// Only the first matching row is used.
						doc.InnerXml = dv[0]["XMLASSINADO"].ToString().Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
						
						XmlNode evento = doc.GetElementsByTagName("evento")[0];
						
						
						xmlRetorno = "<procEventoNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n";
						xmlRetorno += "<evento xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"1.00\">\n";
						xmlRetorno += evento.InnerXml;
						xmlRetorno += "</evento>\n";
						
						
						doc.InnerXml = dv[0]["XMLRETORNO"].ToString().Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
						
						XmlNode retEvento = doc.GetElementsByTagName("retEvento")[0];
						
						xmlRetorno += "<retEvento versao=\"1.00\">\n";
						xmlRetorno += retEvento.InnerXml;
						xmlRetorno += "</retEvento>\n";
						xmlRetorno += "</procEventoNFe>";
					}
					
					dv.Dispose();
				}
				
				mySql.close();

				return xmlRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getXmlProcCCe()", erro.Message, idNota);
				
				return xmlRetorno;
			}
		}
		
		/// <summary>
		/// Inserts a new CARTA_CORRECAO row on every call, with no existence check, then mirrors
		/// the event to BancoIntegracao when enabled. A repeated (idNota, idEvento) either adds
		/// another row or fails on a key and returns false.
		/// </summary>
		public static bool updateCartaCorrecao(string idNota, string idEvento, string xmlnota, int cstat, string xmotivo,
		                                       int cstat_cc, string xmotivo_cc, string xmlretorno, Configs cfg)
		{
			OdbcCommand oSql = null;
			string cSql = "";
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				cSql = " INSERT INTO CARTA_CORRECAO ( IDNOTA, IDEVENTO, DATA_ENVIO, XMLASSINADO, CSTAT, XMOTIVO, CSTAT_CC, XMOTIVO_CC, XMLRETORNO ) "
					+ " VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ? ) ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@IDNOTA", OdbcType.VarChar).Value = idNota;
				oSql.Parameters.Add("@IDEVENTO", OdbcType.VarChar).Value = idEvento;
				oSql.Parameters.Add("@DATA_ENVIO", OdbcType.DateTime).Value = DateTime.Now;
				oSql.Parameters.Add("@XMLASSINADO", OdbcType.Text).Value = xmlnota;
				oSql.Parameters.Add("@CSTAT", OdbcType.Int).Value = cstat;
				oSql.Parameters.Add("@XMOTIVO", OdbcType.Text).Value = xmotivo;
				oSql.Parameters.Add("@CSTAT_CC", OdbcType.Int).Value = cstat_cc;
				oSql.Parameters.Add("@XMOTIVO_CC", OdbcType.Text).Value = xmotivo_cc;
				oSql.Parameters.Add("@XMLRETORNO", OdbcType.Text).Value = xmlretorno;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				mySql.close();
				
				if(cfg.usaBancoIntegracao_)
					BancoIntegracao.UpdateCCe(idNota, xmlnota, cstat.ToString(), xmotivo, cstat_cc.ToString(), xmotivo_cc, xmlretorno, cfg);
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "updateCartaCorrecao()", erro.Message, idNota);
				
				return false;
			}
		}
		
		/// <summary>
		/// Reads a service-note XML into an Nfs object, empties NFS_CAB_IMP and inserts this note
		/// as a row there. Elements are found by local name in the namespace held in nameSpace.
		/// Child lists are walked sibling by sibling, matching each qualified name in lower case
		/// against "tc:" names, so children must carry the tc prefix. Returns the filled Nfs, or
		/// null after logging.
		/// </summary>
		public static Nfs importaXmlNfsToImpressao(string idNota, string xml)
		{
			OdbcCommand oSql = null;
			XmlDocument XMLDocument = new XmlDocument();
			XmlDocument XMLTemp = new XmlDocument();
			string nameSpace = "http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd";
			
			Nfs nfs = new Nfs();
			Configs cfg = Configs.getConfs();
			
			try
			{
				
				XMLDocument.InnerXml = xml;
				
				// Numero is taken from the first element with that local name in document order.
				// It is required, so if it is absent the import fails.
				nfs.numero_ = XMLDocument.GetElementsByTagName("Numero", nameSpace)[0].InnerText;
				// Optional elements are tested for null before use. Required ones, such as
				// DataEmissao and NaturezaOperacao, throw when absent.
				if(XMLDocument.GetElementsByTagName("CodigoVerificacao", nameSpace)[0] != null)
					nfs.CodigoVerificacao_ = XMLDocument.GetElementsByTagName("CodigoVerificacao", nameSpace)[0].InnerText;
				
				nfs.DataEmissao_ = XMLDocument.GetElementsByTagName("DataEmissao", nameSpace)[0].InnerText;
				
				XmlNode dadosEntrada = XMLDocument.GetElementsByTagName("IdentificacaoRps", nameSpace)[0];
				// IdentificacaoRps must exist. Its Numero, Serie and Tipo children fill
				// IdentificacaoRps_, and any other child is skipped.
				dadosEntrada = dadosEntrada.FirstChild;
				
				while (dadosEntrada != null)
				{
					string tagNameLinha = dadosEntrada.Name;
					
					// Names are compared after ToLower and Trim, so TC:Numero also matches. An
					// element with no prefix or another prefix has a different Name and is
					// skipped.
					if (tagNameLinha.ToLower().Trim().Equals("tc:numero"))
					{
						nfs.IdentificacaoRps_.Numero_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:serie"))
					{
						nfs.IdentificacaoRps_.Serie_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:tipo"))
					{
						nfs.IdentificacaoRps_.Tipo_ = dadosEntrada.InnerText;
					}
					
					dadosEntrada = dadosEntrada.NextSibling;
				}
				
				// DataEmissaoRps_ reads the same first DataEmissao element as DataEmissao_, so
				// both columns get one value.
				nfs.DataEmissaoRps_ = XMLDocument.GetElementsByTagName("DataEmissao", nameSpace)[0].InnerText;
				nfs.NaturezaOperacao_ = XMLDocument.GetElementsByTagName("NaturezaOperacao", nameSpace)[0].InnerText;
				nfs.RegimeEspecialTributacao_ = XMLDocument.GetElementsByTagName("RegimeEspecialTributacao", nameSpace)[0].InnerText;
				nfs.OptanteSimplesNacional_ = XMLDocument.GetElementsByTagName("OptanteSimplesNacional", nameSpace)[0].InnerText;
				nfs.IncentivadorCultural_ = XMLDocument.GetElementsByTagName("IncentivadorCultural", nameSpace)[0].InnerText;
				
				if(XMLDocument.GetElementsByTagName("Competencia", nameSpace)[0] != null)
					nfs.Competencia_ = XMLDocument.GetElementsByTagName("Competencia", nameSpace)[0].InnerText;
				
				if(XMLDocument.GetElementsByTagName("NfseSubstituida", nameSpace)[0] != null)
					nfs.NfseSubstituida_ = XMLDocument.GetElementsByTagName("NfseSubstituida", nameSpace)[0].InnerText;
				
				if(XMLDocument.GetElementsByTagName("OutrasInformacoes", nameSpace)[0] != null)
					nfs.OutrasInformacoes_ = XMLDocument.GetElementsByTagName("OutrasInformacoes", nameSpace)[0].InnerText;
				
				XmlNodeList Servico = null;
				Servico = XMLDocument.GetElementsByTagName("Servico", nameSpace);
				// Servico[0] must exist. Its direct children fill Servico_, and the Valores child
				// is walked one level deeper for the amounts.
				dadosEntrada = Servico[0].FirstChild;
				
				while (dadosEntrada != null)
				{
					string tagNameLinha = dadosEntrada.Name;
					
					if (tagNameLinha.ToLower().Trim().Equals("tc:itemlistaservico"))
					{
						nfs.Servico_.ItemListaServico_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:codigocnae"))
					{
						nfs.Servico_.CodigoCnae_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:codigotributacaomunicipio"))
					{
						nfs.Servico_.CodigoTributacaoMunicipio_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:discriminacao"))
					{
						nfs.Servico_.Discriminacao_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:municipioprestacaoservico"))
					{
						nfs.Servico_.MunicipioPrestacaoServico_ = dadosEntrada.InnerText;
					}
					
					else if (tagNameLinha.ToLower().Trim().Equals("tc:valores"))
					{
						// Each known child of Valores fills the matching Servico_ amount as raw
						// text; the text is converted to numbers only when the insert parameters
						// are built.
						XmlNode Valores = dadosEntrada.FirstChild;
						
						while (Valores != null)
						{
							string valoresValor = Valores.Name;
							
							if (valoresValor.ToLower().Trim().Equals("tc:valorservicos"))
							{
								nfs.Servico_.ValorServicos_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorpis"))
							{
								nfs.Servico_.ValorPis_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorcofins"))
							{
								nfs.Servico_.ValorCofins_ = Valores.InnerText;
							}						
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorinss"))
							{
								nfs.Servico_.ValorInss_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorir"))
							{
								nfs.Servico_.ValorIr_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorcsll"))
							{
								nfs.Servico_.ValorCsll_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:issretido"))
							{
								nfs.Servico_.IssRetido_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:basecalculo"))
							{
								nfs.Servico_.BaseCalculo_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:aliquota"))
							{
								nfs.Servico_.Aliquota_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorliquidonfse"))
							{
								nfs.Servico_.ValorLiquidoNfse_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valorissretido"))
							{
								nfs.Servico_.ValorIssRetido_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:valoriss"))
							{
								// Exact equality keeps tc:valoriss apart from tc:valorissretido,
								// so the order of the branches does not matter.
								nfs.Servico_.ValorIss_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:descontocondicionado"))
							{
								nfs.Servico_.DescontoCondicionado_ = Valores.InnerText;
							}
							
							else if (valoresValor.ToLower().Trim().Equals("tc:descontoincondicionado"))
							{
								nfs.Servico_.DescontoIncondicionado_ = Valores.InnerText;
							}					
							
							Valores = Valores.NextSibling;
						}
					}
					
					dadosEntrada = dadosEntrada.NextSibling;
				}
				
				// ATENÇÂO ENTRAR NA TAG TC PARA CONTINUAR BUSCANDO OS DADOS
				XmlNode PrestadorServico = null;
				// The provider block may be named PrestadorServico or Prestador. If neither
				// exists, the FirstChild call below throws.
				if(XMLDocument.GetElementsByTagName("PrestadorServico", nameSpace)[0] != null)
					PrestadorServico = XMLDocument.GetElementsByTagName("PrestadorServico", nameSpace)[0];
				else
					PrestadorServico = XMLDocument.GetElementsByTagName("Prestador", nameSpace)[0];
				
				PrestadorServico = PrestadorServico.FirstChild;
				
				while (PrestadorServico != null)
				{
					string destNameLinha = PrestadorServico.Name;
					
					if (destNameLinha.ToLower().Trim().Equals("tc:identificacaoprestador"))
					{
						XmlNode Prestador = PrestadorServico.FirstChild;
						
						// CpfCnpj_ is the text of the first child of IdentificacaoPrestador's
						// first child, whatever that element is called.
						XmlNode CpfCnpj = Prestador.FirstChild;
						nfs.PrestadorServico_.CpfCnpj_ = CpfCnpj.InnerText;
						
						// The loop starts at that first child and scans its siblings for
						// InscricaoMunicipal.
						while (Prestador != null)
						{
							string prestadorLinha = Prestador.Name;
							
							if (prestadorLinha.ToLower().Trim().Equals("tc:inscricaomunicipal"))
							{
								nfs.PrestadorServico_.InscricaoMunicipal_ = Prestador.InnerText;
							}
							
							Prestador = Prestador.NextSibling;
						}
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:razaosocial"))
					{
						nfs.PrestadorServico_.RazaoSocial_ = PrestadorServico.InnerText;
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:nomefantasia"))
					{
						nfs.PrestadorServico_.NomeFantasia_ = PrestadorServico.InnerText;
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:endereco"))
					{
						XmlNode Endereco = PrestadorServico.FirstChild;
						
						while (Endereco != null)
						{
							string enderecoLinha = Endereco.Name;
							
							// Inside Endereco the street line is again named Endereco, so the
							// outer and inner checks test the same tc:endereco name at different
							// depths.
							if (enderecoLinha.ToLower().Trim().Equals("tc:endereco"))
							{
								nfs.PrestadorServico_.Endereco_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:complemento"))
							{
								nfs.PrestadorServico_.Complemento_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:numero"))
							{
								nfs.PrestadorServico_.Numero_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:bairro"))
							{
								nfs.PrestadorServico_.Bairro_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:cidade"))
							{
								nfs.PrestadorServico_.Cidade_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:estado"))
							{
								nfs.PrestadorServico_.Estado_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:cep"))
							{
								nfs.PrestadorServico_.Cep_ = Endereco.InnerText;
							}
							
							Endereco = Endereco.NextSibling;
						}
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:contato"))
					{
						XmlNode Contato = PrestadorServico.FirstChild;
						
						// Email_ takes the text of whichever element comes first inside Contato.
						nfs.PrestadorServico_.Email_ = Contato.InnerText;
					}
					
					PrestadorServico = PrestadorServico.NextSibling;
				}
				
				
				// ATENÇÂO ENTRAR NA TAG TC PARA CONTINUAR BUSCANDO OS DADOS
				XmlNode TomadorServico = null;
				// The taker block is TomadorServico, or Tomador as a fallback. It has no Contato
				// branch, so TomadorServico_.eMail_ keeps its default.
				if(XMLDocument.GetElementsByTagName("TomadorServico", nameSpace)[0] != null)
					TomadorServico = XMLDocument.GetElementsByTagName("TomadorServico", nameSpace)[0];
				else
					TomadorServico = XMLDocument.GetElementsByTagName("Tomador", nameSpace)[0];
				
				TomadorServico = TomadorServico.FirstChild;
				
				while (TomadorServico != null)
				{
					string destNameLinha = TomadorServico.Name;
					
					if (destNameLinha.ToLower().Trim().Equals("tc:identificacaotomador"))
					{
						XmlNode Tomador = TomadorServico.FirstChild;
						
						XmlNode CpfCnpj = Tomador.FirstChild;
						nfs.TomadorServico_.CpfCnpj_ = CpfCnpj.InnerText;
						
						while (Tomador != null)
						{
							string tomadorLinha = Tomador.Name;
							
							if (tomadorLinha.ToLower().Trim().Equals("tc:inscricaomunicipal"))
							{
								nfs.TomadorServico_.InscricaoMunicipal_ = Tomador.InnerText;
							}
							
							Tomador = Tomador.NextSibling;
						}
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:razaosocial"))
					{
						nfs.TomadorServico_.RazaoSocial_ = TomadorServico.InnerText;
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:nomefantasia"))
					{
						nfs.TomadorServico_.NomeFantasia_ = TomadorServico.InnerText;
					}
					
					else if (destNameLinha.ToLower().Trim().Equals("tc:endereco"))
					{
						XmlNode Endereco = TomadorServico.FirstChild;
						
						while (Endereco != null)
						{
							string enderecoLinha = Endereco.Name;
							
							if (enderecoLinha.ToLower().Trim().Equals("tc:endereco"))
							{
								nfs.TomadorServico_.Endereco_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:complemento"))
							{
								nfs.TomadorServico_.Complemento_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:numero"))
							{
								nfs.TomadorServico_.Numero_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:bairro"))
							{
								nfs.TomadorServico_.Bairro_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:cidade"))
							{
								nfs.TomadorServico_.Cidade_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:estado"))
							{
								nfs.TomadorServico_.Estado_ = Endereco.InnerText;
							}
							
							else if (enderecoLinha.ToLower().Trim().Equals("tc:cep"))
							{
								nfs.TomadorServico_.Cep_ = Endereco.InnerText;
							}
							
							Endereco = Endereco.NextSibling;
						}
					}
					
					TomadorServico = TomadorServico.NextSibling;
				}
				
				XmlNode OrgaoGeradior = XMLDocument.GetElementsByTagName("OrgaoGerador", nameSpace)[0];
				// ValorCredito is optional and read only when present.
				if(XMLDocument.GetElementsByTagName("ValorCredito", nameSpace)[0] != null)
					nfs.ValorCredito_ = XMLDocument.GetElementsByTagName("ValorCredito", nameSpace)[0].InnerText;
				
				
				///// Inserir dados do resultado no DB
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_,
				                        cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				
				// The DELETE has no WHERE, so it empties NFS_CAB_IMP entirely before this note's
				// row is inserted.
				string cSql = " DELETE FROM NFS_CAB_IMP ";
				
				oSql = mySql.getStatement(cSql);
				
				oSql.Parameters.Clear();
				
				oSql.Parameters.Add("@NUMERO_RPS", OdbcType.Int).Value = nfs.IdentificacaoRps_.Numero_;
				oSql.Parameters.Add("@SERIE", OdbcType.Int).Value = nfs.IdentificacaoRps_.Serie_;
				oSql.Parameters.Add("@TIPO", OdbcType.Int).Value = nfs.IdentificacaoRps_.Tipo_;
				
				oSql.ExecuteNonQuery();
				
				cSql = " INSERT INTO NFS_CAB_IMP "
					+ " (   NUMERO_RPS, SERIE, TIPO, DATA_EMISSAO, NATUREZA_OPERACAO, OPTANTE_SIMPLES_NACIONAL,   "
					+ " INCENTIVADOR_CULTURAL, STATUS, REGIME_ESPECIAL_TRIBUTACAO, TIPO_AMBIENTE_NFS, CPFCNPJ_PRESTADOR,   "
					+ " INSCRICAO_PRESTADOR, RAZAO_PRESTADOR, FANTASIA_PRESTADOR,   "
					+ " ENDERECO_PRESTADOR, NUMERO_PRESTADOR, COMPLEMENTO_PRESTADOR, BAIRRO_PRESTADOR, CIDADE_PRESTADOR,   "
					+ " UF_PRESTADOR, CEP_PRESTADOR, EMAIL_PRESTADOR, NOME_TOMADOR, INSCRICAOESTATUDAL_TOMADOR, CPFCNPJ_TOMADOR,   "
					+ " INSCRICAOMUNICIPAL_TOMADOR, ENDERECO_TOMADOR, NUMERO_TOMADOR, COMPLEMENTO_TOMADOR, BAIRRO_TOMADOR,   "
					+ " CIDADE_TOMADOR, UF_TOMADOR, CEP_TOMADOR, EMAIL_TOMADOR, RAZAOSOCIAL_INTERMEDIARIO, CPFCNPJ_INTERMEDIARIO,   "
					+ " INSCRICAOMUNICIPAL_INTERMEDIARIO, CODIGO_OBRA, ART,   "
					+ " ITEM_LISTA_SERVICO, CODIGO_CNAE, CODIGO_TRIBUTACAO_MUNICIPIO, DISCRIMINACAO, MUNICIPIO_PRESTACAO_SERVICO,   "
					+ " VALOR_SERVICOS, VALOR_DEDUCOES, VALOR_PIS, VALOR_COFINS, VALOR_INSS, VALOR_IR, VALOR_CSLL, ISS_RETIDO,   "
					+ " VALOR_ISS, VALOR_ISS_RETIDO, OUTRAS_RETENCOES, BASE_CALCULO, ALIQUOTA, VALOR_LIQUIDO_NFS,   "
					+ " DESCONTO_INCONDICIONADO, DESCONTO_CONDICIONADO, NATUREZA_OPERACAO_DESC, CODIGO_VERIFICACAO_AUTENTICIDADE,   "
					+ " DATA_EMISSAO_RPS, NUMERO_NOTA, OUTRAS_INFORMACOES, ISS_RETIDO_DESC, CHAVE_ACESSO "
					+ " ) "
					+ " VALUES "
					+ " ( ?, ?, ?, ?, ?, ?,   "		// 6
					+ " ?, ?, ?, ?, ?,   "		// 11
					+ " ?, ?, ?,   "		// 14
					+ " ?, ?, ?, ?, ?,   "		// 19
					+ " ?, ?, ?, ?, ?, ?,   "		// 25
					+ " ?, ?, ?, ?, ?,   "		// 30
					+ " ?, ?, ?, ?, ?, ?,   "		// 36
					+ " ?, ?, ?,   "		// 39
					+ " ?, ?, ?, ?, ?,   "		// 44
					+ " ?, ?, ?, ?, ?, ?, ?, ?,   "		// 52
					+ " ?, ?, ?, ?, ?, ?,   "		// 58
					+ " ?, ?, ?, ?,   "		// 62
					+ " ?, ?, ?, ?, ? )";			// 67
				
				// The same command object is reused by swapping its text. Its parameter list is
				// cleared so that only the 67 values below are bound.
				oSql.CommandText = cSql;
				
				oSql.Parameters.Clear();
				
				// Values are added in the exact column order of the INSERT, 67 in all. Binding is
				// by position, so a new column needs its ? and its Add call at matching positions.
				// The Convert.ToInt32 calls throw on empty or non-numeric text, failing the import
				// after NFS_CAB_IMP has already been emptied.
				oSql.Parameters.Add("@NUMERO_RPS", OdbcType.Int).Value = Convert.ToInt32(nfs.IdentificacaoRps_.Numero_);
				oSql.Parameters.Add("@SERIE", OdbcType.Int).Value = Convert.ToInt32(nfs.IdentificacaoRps_.Serie_);
				oSql.Parameters.Add("@TIPO", OdbcType.Int).Value = Convert.ToInt32(nfs.IdentificacaoRps_.Tipo_);
				oSql.Parameters.Add("@DATA_EMISSAO", OdbcType.Text).Value = nfs.DataEmissao_;
				oSql.Parameters.Add("@NATUREZA_OPERACAO", OdbcType.Int).Value = Convert.ToInt32(nfs.NaturezaOperacao_);
				oSql.Parameters.Add("@OPTANTE_SIMPLES_NACIONAL", OdbcType.Int).Value = Convert.ToInt32(nfs.OptanteSimplesNacional_);
				oSql.Parameters.Add("@INCENTIVADOR_CULTURAL", OdbcType.Int).Value = Convert.ToInt32(nfs.IncentivadorCultural_);
				// STATUS and TIPO_AMBIENTE_NFS are always written as 0.
				oSql.Parameters.Add("@STATUS", OdbcType.Int).Value = Convert.ToInt32(0);
				oSql.Parameters.Add("@REGIME_ESPECIAL_TRIBUTACAO", OdbcType.Int).Value = Convert.ToInt32(nfs.RegimeEspecialTributacao_);
				oSql.Parameters.Add("@TIPO_AMBIENTE_NFS", OdbcType.Int).Value = Convert.ToInt32(0);
				oSql.Parameters.Add("@CPFCNPJ_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.CpfCnpj_;
				oSql.Parameters.Add("@INSCRICAO_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.InscricaoMunicipal_;
				oSql.Parameters.Add("@RAZAO_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.RazaoSocial_;
				oSql.Parameters.Add("@FANTASIA_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.NomeFantasia_;
				oSql.Parameters.Add("@ENDERECO_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Endereco_;
				oSql.Parameters.Add("@NUMERO_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Numero_;
				oSql.Parameters.Add("@COMPLEMENTO_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Complemento_;
				oSql.Parameters.Add("@BAIRRO_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Bairro_;
				oSql.Parameters.Add("@CIDADE_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Cidade_;
				oSql.Parameters.Add("@UF_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Estado_;
				oSql.Parameters.Add("@CEP_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Cep_;
				oSql.Parameters.Add("@EMAIL_PRESTADOR", OdbcType.Text).Value = nfs.PrestadorServico_.Email_;
				oSql.Parameters.Add("@NOME_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.RazaoSocial_;
				oSql.Parameters.Add("@INSCRICAOESTATUDAL_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.InscricaoEstadual_;
				oSql.Parameters.Add("@CPFCNPJ_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.CpfCnpj_;
				oSql.Parameters.Add("@INSCRICAOMUNICIPAL_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.InscricaoMunicipal_;
				oSql.Parameters.Add("@ENDERECO_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.Endereco_;
				oSql.Parameters.Add("@NUMERO_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.Numero_;
				oSql.Parameters.Add("@COMPLEMENTO_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.Complemento_;
				oSql.Parameters.Add("@BAIRRO_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.Bairro_;
				// The taker's city code is replaced by a name from NFS_CIDADES. With no matching
				// row, getNomeCidadeImpressaoNFS_RENLAVIO returns the code itself, which is then
				// stored.
				oSql.Parameters.Add("@CIDADE_TOMADOR", OdbcType.Text).Value = getNomeCidadeImpressaoNFS_RENLAVIO(nfs.TomadorServico_.Cidade_);
				oSql.Parameters.Add("@UF_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.Estado_;
				oSql.Parameters.Add("@CEP_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.Cep_;
				oSql.Parameters.Add("@EMAIL_TOMADOR", OdbcType.Text).Value = nfs.TomadorServico_.eMail_;
				oSql.Parameters.Add("@RAZAOSOCIAL_INTERMEDIARIO", OdbcType.Text).Value = nfs.IntermediarioServico_.RazaoSocial_;
				oSql.Parameters.Add("@CPFCNPJ_INTERMEDIARIO", OdbcType.Text).Value = nfs.IntermediarioServico_.CpfCnpj_;
				oSql.Parameters.Add("@INSCRICAOMUNICIPAL_INTERMEDIARIO", OdbcType.Text).Value = nfs.IntermediarioServico_.InscricaoMunicipal_;
				// codigoObra_ and ART_ are not filled from the XML anywhere in this method, so
				// these conversions use whatever values Nfs starts with.
				oSql.Parameters.Add("@CODIGO_OBRA", OdbcType.Int).Value = Convert.ToInt32(nfs.codigoObra_);
				oSql.Parameters.Add("@ART,", OdbcType.Int).Value = Convert.ToInt32(nfs.ART_);
				oSql.Parameters.Add("@ITEM_LISTA_SERVICO", OdbcType.Text).Value = nfs.Servico_.ItemListaServico_;
				oSql.Parameters.Add("@CODIGO_CNAE", OdbcType.Text).Value = nfs.Servico_.CodigoCnae_;
				oSql.Parameters.Add("@CODIGO_TRIBUTACAO_MUNICIPIO", OdbcType.Text).Value = nfs.Servico_.CodigoTributacaoMunicipio_;
				// Semicolons in the description become line breaks, e.g. "A;B" is stored as
				// "A\r\nB".
				nfs.Servico_.Discriminacao_ = nfs.Servico_.Discriminacao_.Replace(";", "\r\n");
				oSql.Parameters.Add("@DISCRIMINACAO", OdbcType.Text).Value = nfs.Servico_.Discriminacao_;
				oSql.Parameters.Add("@MUNICIPIO_PRESTACAO_SERVICO", OdbcType.Int).Value = Convert.ToInt32(nfs.Servico_.MunicipioPrestacaoServico_);
				// Amounts are parsed with en-US rules whatever the machine culture, so the dot is
				// the decimal separator: "1500.25" gives 1500.25.
				oSql.Parameters.Add("@VALOR_SERVICOS", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorServicos_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				// ValorDeducoes_, and OutrasRetencoes_ below, are not read from the XML in this
				// method. They rely on the values Nfs starts with, and Double.Parse throws if
				// those are not numeric text.
				oSql.Parameters.Add("@VALOR_DEDUCOES", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorDeducoes_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_PIS", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorPis_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_COFINS", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorCofins_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_INSS", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorInss_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_IR", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorIr_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_CSLL", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorCsll_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@ISS_RETIDO", OdbcType.Double).Value = Double.Parse(nfs.Servico_.IssRetido_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_ISS", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorIss_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_ISS_RETIDO", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorIssRetido_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@OUTRAS_RETENCOES", OdbcType.Double).Value = Double.Parse(nfs.Servico_.OutrasRetencoes_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@BASE_CALCULO", OdbcType.Double).Value = Double.Parse(nfs.Servico_.BaseCalculo_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@ALIQUOTA", OdbcType.Double).Value = Double.Parse(nfs.Servico_.Aliquota_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@VALOR_LIQUIDO_NFS", OdbcType.Double).Value = Double.Parse(nfs.Servico_.ValorLiquidoNfse_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@DESCONTO_INCONDICIONADO", OdbcType.Double).Value = Double.Parse(nfs.Servico_.DescontoIncondicionado_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				oSql.Parameters.Add("@DESCONTO_CONDICIONADO", OdbcType.Double).Value = Double.Parse(nfs.Servico_.DescontoCondicionado_, (IFormatProvider)System.Globalization.CultureInfo.GetCultureInfo("en-US"));
				
				// NaturezaOperacao_ codes 1 to 6 each map to a fixed description; any other number
				// stores INDEFINIDA.
				switch (Convert.ToInt32(nfs.NaturezaOperacao_))
				{
					case 1:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "TRIBUTAÇÃO NO MUNICÍPIO";
						break;
					case 2:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "TRIBUTAÇÃO FORA DO MUNICÍPIO";
						break;
					case 3:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "ISENÇÃO";
						break;
					case 4:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "IMUNE";
						break;
					case 5:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "EXIGIBILIDADE SUSPENSA POR DECISÃO JUDICIAL";
						break;
					case 6:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "EXIGIBILIDADE SUSPENSA POR PROCEDIMENTO ADMINISTRATIVO";
						break;
					default:
						oSql.Parameters.Add("@NATUREZA_OPERACAO_DESC", OdbcType.Text).Value = "INDEFINIDA";
						break;
				}
				
				oSql.Parameters.Add("@CODIGO_VERIFICACAO_AUTENTICIDADE", OdbcType.Text).Value = nfs.CodigoVerificacao_;
				oSql.Parameters.Add("@DATA_EMISSAO_RPS", OdbcType.Text).Value = nfs.DataEmissaoRps_;
				oSql.Parameters.Add("@NUMERO_NOTA", OdbcType.Int).Value = nfs.numero_;
				oSql.Parameters.Add("@OUTRAS_INFORMACOES", OdbcType.Text).Value = nfs.OutrasInformacoes_;
				
				// IssRetido_ of 1 stores SIM and any other integer stores NÃO. Non-numeric text
				// throws.
				if(Convert.ToInt32(nfs.Servico_.IssRetido_) == 1)
					oSql.Parameters.Add("@ISS_RETIDO_DESC", OdbcType.Text).Value = "SIM";
				else
					oSql.Parameters.Add("@ISS_RETIDO_DESC", OdbcType.Text).Value = "NÃO";
				
				// idNota is stored as CHAVE_ACESSO, tying the print row back to the note.
				oSql.Parameters.Add("@CHAVE_ACESSO", OdbcType.Text).Value = idNota;
				
				oSql.ExecuteNonQuery();
				
				mySql.close();
				
				return nfs;
			}
			catch(Exception erro)
			{
				// On failure, a document that was loaded is saved to dirApp_ as
				// <idNota>.importaXmlNfsToImpressao. If the XML could not be parsed there is no
				// DocumentElement and nothing is saved.
				if(XMLDocument.DocumentElement != null)
					XMLDocument.Save(cfg.dirApp_ + "\\" + idNota + ".importaXmlNfsToImpressao");
				
				Logs.addLog("importaXmlNfsToImpressao", "initThread()", erro.Message, idNota);
				
				return null;
			}
			finally
			{
			}
		}
		
		/// <summary>
		/// Replaces the NFS_CIDADES entry for a municipality code by deleting and then inserting,
		/// so one name is kept per code. getNomeCidadeImpressaoNFS_RENLAVIO reads it back.
		/// </summary>
		public static bool insertNomeCidadeImpressaoNFS_RENLAVIO(string codMunicipio, string nomeMunicipio)
		{
			string cSql = "";
			OdbcCommand oSql = null;
			Configs cfg = Configs.getConfs();
			
			
			try
			{
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				
				cSql = " DELETE FROM NFS_CIDADES WHERE CODMUNICIPIO = ? ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@CODMUNICIPIO", OdbcType.Text).Value = codMunicipio;	
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				
				cSql = " INSERT INTO NFS_CIDADES (CODMUNICIPIO, NOMEMUNICIPIO) VALUES (?,?) ";
				
				oSql = mySql.getStatement(cSql);
				oSql.Parameters.Clear();
				oSql.Parameters.Add("@CODMUNICIPIO", OdbcType.Text).Value = codMunicipio;
				oSql.Parameters.Add("@NOMEMUNICIPIO", OdbcType.Text).Value = nomeMunicipio;
				oSql.ExecuteNonQuery();
				oSql.Dispose();
				
				
				mySql.close();
				
				return true;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "insertNomeCidadeImpressaoNFS_RENLAVIO()", erro.Message, codMunicipio + "\n" + nomeMunicipio);
				
				return false;
			}
		}
		
		/// <summary>
		/// Returns the stored name for codMunicipio. When there is no row or the query fails, it
		/// returns codMunicipio itself, so a missing name falls back to the code.
		/// </summary>
		public static string getNomeCidadeImpressaoNFS_RENLAVIO(string codMunicipio)
		{
			Configs cfg = Configs.getConfs();
			string strRetorno = codMunicipio;
			
			
			try
			{
				string cSql = " SELECT NOMEMUNICIPIO FROM NFS_CIDADES WHERE CODMUNICIPIO = ? ";
				
				Mysql mySql = new Mysql(cfg.servidor_, cfg.portaBanco_, cfg.banco_, cfg.usuario_, cfg.senha_, cfg.protocoloBanco_);
				
				DataView dv = consultaParametrizada(mySql, cSql, codMunicipio);
				
				if (dv.Count != 0)						
					strRetorno = dv[0]["NOMEMUNICIPIO"].ToString();
				
				dv.Dispose();
				
				mySql.close();
				
				return strRetorno;
			}
			catch(Exception erro)
			{
				Logs.addLog("dbNfe", "getNomeCidadeImpressaoNFS_RENLAVIO()", erro.Message, codMunicipio);
				return strRetorno;
			}
		}
		
		private static DataView consultaParametrizada(Mysql mySql, string cSql, params string[] valores)
		{
			OdbcCommand oSql = mySql.getStatement(cSql);
			oSql.Parameters.Clear();
			
			for(int i = 0; i < valores.Length; i++)
				oSql.Parameters.Add("@VALOR" + i.ToString(), OdbcType.VarChar).Value = valores[i] ?? "";
			
			DataTable tabela = new DataTable();
			
			using(OdbcDataAdapter adapter = new OdbcDataAdapter(oSql))
				adapter.Fill(tabela);
			
			oSql.Dispose();
			
			// A DataTable's DefaultView is never null, so a query with no rows hands back a view
			// whose Count is 0.
			return tabela.DefaultView;
		}
	}	
}
