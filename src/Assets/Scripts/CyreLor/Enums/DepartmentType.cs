namespace CyreLor
{
    /// <summary>
    /// Department kinds; None is zero and so the default value.
    /// </summary>
    public enum DepartmentType
    {
        None,
        SalesDepartment,
        Store,
        EngeneeringCenter,
        ServiceCenter
    }
}
