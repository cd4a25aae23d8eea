/*
 * Data holders for insurance values: InsuranceOuter keeps a raw LitJson block plus purchase
 * fields, while InsuranceDetails and InsuranceUserDetails carry numeric fields as get/set
 * properties.
 */
using LitJson;

public class InsuranceOuter
{
    public JsonData InsuranceParam;

    public string product_id { get; set; }
    public int indx { get; set; }
    public double chips { get; set; }
    public int amt { get; set; }
    public string fb_url { get; set; }
    public int oamt { get; set; }
}

public class InsuranceDetails
{
    public double ip { get; set; }
    public ulong stl { get; set; }
    public ulong itl { get; set; }
    public ulong ig { get; set; }

    public InsuranceDetails()
    {

    }

    /// <summary>
    /// Logs its three arguments and sets ig to zero; the second constructor instead zeroes stl and
    /// itl, so each form fills only its own fields.
    /// </summary>
    public InsuranceDetails(double ip, ulong stl, ulong itl){
        Utilities.Log ("In constructor 1" + ip + "  " + stl+ " " + itl + " ");
        this.ip = ip;
        this.stl = stl;
        this.itl = itl;
        this.ig = 0;
    }
    public InsuranceDetails(double ip,ulong ig){
        Utilities.Log ("In constructor 2" + ip + "  "+ ig);
        this.ip = ip;
        this.ig = ig;
        this.itl = 0;
        this.stl = 0;
    }
}

public class InsuranceUserDetails
{
    public double ip { get; set; }
    public ulong ist { get; set; }
    public ulong itl { get; set; }
    public ulong ig { get; set; }
    public int iis { get; set; }

    public InsuranceUserDetails()
    {
    }
}
