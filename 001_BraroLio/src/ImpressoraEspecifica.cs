/*
 * Pairs a printer name with a copy count as public, mutable fields with no validation. A new
 * instance starts with an empty name and a count of -1 until a caller assigns values.
 */
using MailBee;
using MailBee.Mime;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Data.OleDb;
using System.Net.NetworkInformation;
using MailBee.SmtpMail;
using MailBee.Pop3Mail;
using System.Media;
using System.Windows;

namespace BraroLio
{
	public class ImpressoraEspecifica
	{
		public string impressora_ = "";
		public int copias_ = -1;
	}
}
