using System;
using System.Collections;

/// <summary>
/// One mail of the mailbox: a message, maybe with goods (subType) attached.
/// </summary>
public class MailInfo
{
	/// <summary>
	/// Mails not opened yet; the bottom menu shows it as a badge.
	/// </summary>
	public static int notConfirmCount = 0;

	public uint mailKey;
	public int mainType;
	public int subType;
	public int value;
	public int count;
	public uint packageID;
	public string title;
	public string message;
	public string sendUserNick;
	public DateTime receiveDate;
	public int validDays;
	public EMailConfirmType confirm;

	/// <summary>
	/// A mail row of MailService.
	/// </summary>
	public MailInfo(Hashtable row)
	{
		mailKey = Convert.ToUInt32(row["mailKey"]);
		mainType = Convert.ToInt32(row["mainType"]);
		subType = Convert.ToInt32(row["subType"]);
		value = Convert.ToInt32(row["value"]);
		count = Convert.ToInt32(row["count"]);
		packageID = Convert.ToUInt32(row["packageID"]);
		title = Convert.ToString(row["title"]);
		message = Convert.ToString(row["message"]);
		sendUserNick = Convert.ToString(row["sendUserNick"]);
		receiveDate = Convert.ToDateTime(row["receiveDate"]);
		validDays = Convert.ToInt32(row["validDays"]);
		confirm = (EMailConfirmType)Convert.ToInt32(row["confirm"]);
	}
}
