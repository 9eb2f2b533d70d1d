/*
 * Holds one stored set of bill presentation settings for a POS and company. Most printable blocks
 * get up to three members: a text value, a nullable Show flag and a FtSe string, grouped under the
 * dashed section comments. Nothing in the class ties a flag to its text or checks a FtSe value, so
 * code that reads a record must handle null flags and empty text itself. The common fields at the
 * end carry status, audit stamps and the PosId and CompId owners. Members marked NotMapped are not
 * persisted, so their values exist only on the in-memory object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PelmeNia.ModelValidation;

namespace CalteMex.Models.OtherClass
{
    /// <summary>
    /// The same APIPos value is given to the store transaction models below, so these types share
    /// one ApiName.
    /// </summary>
    [ApiName("APIPos")]
    public class billformat
    {
        /// <summary>
        /// Key makes Id the primary key. Its 450-character limit matches PosId, CompId and the user
        /// fields in the common section, so an identifier copied between them always fits.
        /// </summary>
        [Key]
        [StringLength(450)]
        public string Id { get; set; }

        #region HeaderSection

        //----------------------------------------------------------------------------------LOGOIMAGE
        [StringLength(450)]
        public string LogoImageName { get; set; }

        /// <summary>
        /// NotMapped keeps this out of the database mapping. After a save and reload it is null, so
        /// whatever builds the object for display must fill it again from LogoImageName.
        /// </summary>
        [NotMapped]
        public string LogoImageNameUrl { get; set; }

        /// <summary>
        /// Most Show members are nullable bools like this one. A row can hold true, false or no
        /// value, and the code that reads it decides what a null means. A plain if on the value
        /// will not compile without a null check or GetValueOrDefault, which treats null as false.
        /// </summary>
        public bool? ShowLogo { get; set; }

        /// <summary>
        /// StringLength caps the name at 50 characters for validation and sets the same maximum for
        /// the mapped column.
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }


        /// <summary>
        /// Unlike the nullable flags around it, ShowFreeItem is a plain bool. A new object starts
        /// as false, and the mapped column cannot hold null.
        /// </summary>
        public bool ShowFreeItem { get; set; }

        //----------------------------------------------------------------------------------HEADER
        [StringLength(200)]
        public string HeaderText { get; set; }

        public bool? ShowHeader { get; set; }

        /// <summary>
        /// Each FtSe member is a string with no StringLength, so validation puts no cap on it. The
        /// class stores it as given and never parses or checks its contents.
        /// </summary>
        public string HeaderFtSe { get; set; }

        //----------------------------------------------------------------------------------FOOTER
        [StringLength(200)]
        public string FooterText { get; set; }

        public bool? ShowFooter { get; set; }

        public string FooterFtSe { get; set; }

        //----------------------------------------------------------------------------------ADDRESS
        [StringLength(500)]
        public string AddressText { get; set; }

        public bool? ShowAddress { get; set; }

        public string AddressFtSe { get; set; }

        //----------------------------------------------------------------------------------EMAIL
        [StringLength(50)]
        public string EmailText { get; set; }

        public bool? ShowEmail { get; set; }

        public string EmailFtSe { get; set; }

        //----------------------------------------------------------------------------------PHONE
        [StringLength(15)]
        public string PhoneText { get; set; }

        public bool? ShowPhone { get; set; }

        public string PhoneFtSe { get; set; }

        //----------------------------------------------------------------------------------GST
        [StringLength(100)]
        public string GSTText { get; set; }

        public bool? ShowGST { get; set; }

        public string GSTFtSe { get; set; }

        //----------------------------------------------------------------------------------BILLEDTO
        public bool? ShowBilledTo { get; set; }

        /// <summary>
        /// BilledTo has no text member in this class, only its flag and FtSe string.
        /// </summary>
        public string BilledToFtSe { get; set; }


        //----------------------------------------------------------------------------------TABLE
        public bool? ShowTable { get; set; }

        public string TableFtSe { get; set; }


        //----------------------------------------------------------------------------------FOLIONO
        public bool? ShowFolioNo { get; set; }

        public string FolioNoFtSe { get; set; }

        //----------------------------------------------------------------------------------INVO
        public bool? ShowInvNo { get; set; }

        public string InvNoFtSe { get; set; }

        //----------------------------------------------------------------------------------BILLNO
        public bool? ShowBillNo { get; set; }

        public string BillNoFtSe { get; set; }

        //----------------------------------------------------------------------------------BILLSTATUS
        public bool? ShowBillStatus { get; set; }

        public string BillStatusFtSe { get; set; }

        //----------------------------------------------------------------------------------DATETIME
        public bool? ShowDateTime { get; set; }

        public string DateTimeFtSe { get; set; }

        //----------------------------------------------------------------------------------SALESOREDERBY
        public bool? ShowSalesBy { get; set; }

        public string SalesByFtSe { get; set; }


        //----------------------------------------------------------------------------------ITEMTABLEHEAD
        public string ItemTableHeadFtSe { get; set; }

        //----------------------------------------------------------------------------------ITEMTABLEDATA
        public string ItemTableDataFtSe { get; set; }

        //----------------------------------------------------------------------------------TAGLINE
        public string TagLineText { get; set; }

        public string TagLineFtSe { get; set; }

        public bool? ShowTagLine { get; set; }

        //----------------------------------------------------------------------------------LINEITEM
        public bool? ShowLineItems { get; set; }

        public string LineItemsFtSe { get; set; }

        //----------------------------------------------------------------------------------TOTALAMT
        public bool? ShowTotalAmt { get; set; }

        /// <summary>
        /// ShowBillGiveReceiveSummary sits in the TOTALAMT group but has no FtSe partner of its
        /// own.
        /// </summary>
        public bool? ShowBillGiveReceiveSummary { get; set; }

        public string TotalAmtFtSe { get; set; }

        //----------------------------------------------------------------------------------TOKEN
        public bool? ShowToken { get; set; }

        public string TokenFtSe { get; set; }

        //----------------------------------------------------------------------------------ADDITIONALFOOTERTEXT
        [StringLength(100)]
        public string AdditionalFooterText { get; set; }

        public bool? ShowAdditionalFooter { get; set; }

        public string AdditionalFooterFtSe { get; set; }

        #endregion

        //----------------------------------------------------------------------------------GUESTSIGN
        public bool? ShowGuestSign { get; set; }

        /// <summary>
        /// From here on the members are outside the HeaderSection region but follow the same flag
        /// and FtSe pattern.
        /// </summary>
        public string GuestSignFtSe { get; set; }


        //----------------------------------------------------------------------------------TAXBREAKUP
        public bool? ShowTaxBreakUp { get; set; }

        public string TaxBreakUpFtSe { get; set; }

        /// <summary>
        /// Discription sits among the layout members but has no Show flag or FtSe partner, and it
        /// is capped at 200 characters.
        /// </summary>
        [StringLength(200)]
        public string Discription { get; set; }


        //----------------------------------------------------------------------------------LOGOWIDTH
        public string LogoWidth { get; set; }

        //----------------------------------------------------------------------------------LOGOHEIGHT
        public string LogoHeight { get; set; }

        //----------------------------------------------------------------------------------FAX
        [StringLength(50)]
        public string FaxText { get; set; }

        public bool? ShowFax { get; set; }

        public string FaxFtSe { get; set; }


        //----------------------------------------------------------------------------------INVOICE
        public bool? ShowTaxInvoice { get; set; }

        public string TaxInvoiceFtSe { get; set; }


        //----------------------------------------------------------------------------------PAN
        [StringLength(200)]
        public string Pan { get; set; }

        /// <summary>
        /// Pan holds the text for this block even though it lacks the Text suffix used by the other
        /// sections, and it is capped at 200 characters.
        /// </summary>
        public string PanFtSe { get; set; }

        public bool? ShowPan { get; set; }

        //----------------------------------------------------------------------------------STATE
        [StringLength(100)]
        public string StateText { get; set; }

        public bool? ShowState { get; set; }

        public string StateFtSe { get; set; }


        //----------------------------------------------------------------------------------BILLEDTOGST
        public bool? ShowBilledToGSTNo { get; set; }


        //----------------------------------------------------------------------------------BILLEDTOPHONE
        public bool? ShowBilledToPhone { get; set; }



        //----------------------------------------------------------------------------------BILLEDTOADDRESS
        public bool? ShowBilledToAddress { get; set; }




        //----------------------------------------------------------------------------------DELIVEREDTO
        public bool? ShowDeliveredTo { get; set; }

        public string DeliveredToFtSe { get; set; }


        //----------------------------------------------------------------------------------DELIVEREDTOGST
        public bool? ShowDeliveredToGSTNo { get; set; }


        //----------------------------------------------------------------------------------DELIVEREDTOPHONE
        public bool? ShowDeliveredToPhone { get; set; }


        //----------------------------------------------------------------------------------DELIVEREDTOADDRESS
        public bool? ShowDeliveredToAddress { get; set; }

        //----------------------------------------------------------------------------------TOTALAMTINWORDS
        [StringLength(500)]
        public string ShowTotalAmtInWords { get; set; }

        public string TotalAmtInWordsFtSe { get; set; }

        /// <summary>
        /// TotalAmtInWords has no StringLength, so validation does not limit its length.
        /// </summary>
        public string TotalAmtInWords { get; set; }


        //----------------------------------------------------------------------------------TERMSANDCONDITION
        public bool? ShowTermsCondition { get; set; }

        public string TermConditionFtSe { get; set; }


        //----------------------------------------------------------------------------------TERMSANDCONDITIONTEXT
        public string TermConditionTextFtSe { get; set; }


        /// <summary>
        /// Terms are held in seven fixed slots, each capped at 500 characters. A list longer than
        /// seven has no place here, and unused slots stay null, so code that prints them must skip
        /// the nulls.
        /// </summary>
        [StringLength(500)]
        public string TermCondition1Text { get; set; }

        [StringLength(500)]
        public string TermCondition2Text { get; set; }

        [StringLength(500)]
        public string TermCondition3Text { get; set; }

        [StringLength(500)]
        public string TermCondition4Text { get; set; }

        [StringLength(500)]
        public string TermCondition5Text { get; set; }

        [StringLength(500)]
        public string TermCondition6Text { get; set; }

        [StringLength(500)]
        public string TermCondition7Text { get; set; }


        //----------------------------------------------------------------------------------BANKDETAIL
        [StringLength(200)]
        public string BankDetailText { get; set; }

        /// <summary>
        /// BankDetailText above is capped at 200 characters. The class does not check that the flag
        /// and the text agree, so ShowBankDetail can be true while the text is null.
        /// </summary>
        public bool? ShowBankDetail { get; set; }

        public string BankDetailFtSe { get; set; }


        //----------------------------------------------------------------------------------UPIPAY
        public bool? ShowUPIPay { get; set; }

        /// <summary>
        /// UPIPayText below is capped at 50 characters and UPIPayScanCode at 200. Both are
        /// independent of this flag and of each other.
        /// </summary>
        public string UPIPayFtSe { get; set; }


        //----------------------------------------------------------------------------------UPIPAYTEXT
        [StringLength(50)]
        public string UPIPayText { get; set; }


        //----------------------------------------------------------------------------------UPIPAYSCAN
        [StringLength(200)]
        public string UPIPayScanCode { get; set; }


        //----------------------------------------------------------------------------------RECEIVERSIGN
        public bool? ShowReceiverSign { get; set; }

        public string ReceiverSignFtSe { get; set; }


        //----------------------------------------------------------------------------------AUTHORISEDSIGN
        public bool? ShowAuthorisedSign { get; set; }

        public string AuthorisedSignFtSe { get; set; }


        //----------------------------------------------------------------------------------INVOICESECTION
        public string InvoiceSectionFtSe { get; set; }


        #region CommonField

        /// <summary>
        /// Remarks and each user field in this region use the same 450-character limit as Id.
        /// </summary>
        [StringLength(450)]
        public string Remarks { get; set; }

        /// <summary>
        /// The status flags are nullable and independent. For example, ActiveStatus can be true
        /// while VerifiedStatus is null.
        /// </summary>
        public bool? GlobalStatus { get; set; }

        public bool? SelectStatus { get; set; }

        public bool? VerifiedStatus { get; set; }

        /// <summary>
        /// VerifiedOn, VerifiedBy and VerifiedStatus are separate auto-properties. Code that sets
        /// the status must also set the date and user, because nothing here links them.
        /// </summary>
        public DateTime? VerifiedOn { get; set; }

        [StringLength(450)]
        public string VerifiedBy { get; set; }

        public bool? ActiveStatus { get; set; }

        public DateTime? ActivatedOn { get; set; }

        [StringLength(450)]
        public string ActivatedBy { get; set; }



        /// <summary>
        /// Nothing in the class stamps the creation or modification fields. They stay null until a
        /// caller sets them.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        [StringLength(450)]
        public string CreatedBy { get; set; }

        public DateTime? ModifiedOn { get; set; }

        [StringLength(450)]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Because this is a nullable int, adding 1 to it while it is null gives null rather than
        /// 1. The counter must first be given a value, such as 0, before it can be incremented.
        /// </summary>
        public int? ModificationFrequency { get; set; }

        [StringLength(450)]
        public string PosId { get; set; }

        [StringLength(450)]
        public string CompId { get; set; }

        /// <summary>
        /// These item-display flags are not persisted. On a loaded record the two nullable ones
        /// start as null and the three plain bools start as false, until code sets them.
        /// </summary>
        [NotMapped]
        public bool? ShowCtgInBill { get; set; }

        [NotMapped]
        public bool? ShowSubCtgInBill { get; set; }

        [NotMapped]
        public bool ShowItemSrNo { get; set; }

        [NotMapped]
        public bool ShowItemTotalDis { get; set; }

        [NotMapped]
        public bool ShowItemUnitType { get; set; }



        #endregion

    }

}
