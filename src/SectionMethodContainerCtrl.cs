/*
 * Shows the section-method solution for a truss in a container panel. On enable, it rebuilds the
 * structure as a truss and closes the panel if the geometric analysis is not stable. Otherwise it
 * converts the drawing data into Geo_ objects for SectionMethod and fills the first tab for the
 * first member and its first section. The tab-one input fields, scrollbar and dropdown all update
 * the shared currentSection, which Update turns each frame into a line overlay that breaks the cut
 * members, and loadTab2 formats the chosen section's equations with OutputSectionEquation.
 * OnDestroy restores the normal member lines and, when the structure was rejected, shows an alert
 * instead of destroying a line that was never made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GraphMethods;
using Transition;
using Vectrosity;
using InterfaceClass;

public class SectionMethodContainerCtrl : MonoBehaviour {

    /// <summary>
    /// Built in OnEnable and redrawn in freshSectionLine. It stays null if OnEnable returned early.
    /// </summary>
    VectorLine line;
    //所有信息
    SectionMethod sectionMethod;
    /// <summary>
    /// Set from searchSingleRod for the current member. In each entry, the items from index 1 on
    /// are listed in the label, and those from index 2 on are stored in SectionInfo.elemNos.
    /// </summary>
    List<int[]> sectionArray;//所有截面信息
    SectionInfo currentSection;//当前截面信息
    //单杆判定
    bool isNullMember=false;
    //tab1元素
    UnityEngine.UI.InputField[] tab1Inputs;
    /// <summary>
    /// Set only when the text input actually moves the scrollbar, and cleared 0.1 s later through
    /// Invoke.
    /// </summary>
    bool isInputChange = false;//bar,input共同作用下导致输入循环情形的规避
    Scrollbar tab1Bar;
    UnityEngine.UI.Text[] tab1Lbs; //三个Label
    Dropdown tab1List;
    //tab2元素
    UnityEngine.UI.Text tab2Lb;

    GameManager gameManager{
        get { return GameManager.gameManager; }
    }
    SmallWindowCtrl smallWindowCtrl{
        get { return SmallWindowCtrl.smallWindowCtrl; }
    }



	/// <summary>
	/// Order matters here: forces are cleared and the structure is converted to a truss before
	/// infos is rebuilt, because the stability analysis runs on the new infos.
	/// </summary>
	void OnEnable () {
        gameManager.destroyMemberForces();
        TransitionInfo.changeStrucToTruss(gameManager);
        gameManager.infos = new TransitionInfo(gameManager.drawVertices, gameManager.drawMembers);
        //Geometric Stability Analysis
        int freeD=0;
        AlgorithmUsingPostMethod.Matrix NH;
        int[] allModes;
        AlgorithmUsingPostMethod.PostMethod.GeometricMode geoMode = gameManager.infos.postMethod.geometricVariabilityAnalysis(out freeD, out NH, out allModes);
        // On this path, isNullMember makes OnDestroy show an alert, and line and currentSection
        // are never created.
        if (geoMode != AlgorithmUsingPostMethod.PostMethod.GeometricMode.Stable)
        {//GeoVariable or Instable return
            isNullMember = true;
            GetComponent<ContainerCtrl>().closeThisContainer();
            return;
        }
        //Section Method
        Geo_Joint[] vertices = new Geo_Joint[gameManager.drawVertices.numVertex];
        for (int i=0;i<gameManager.drawVertices.numVertex;i++){
            Database.DrawVertex tmpV=gameManager.drawVertices.vertices[i];
            vertices[i]=new Geo_Joint(tmpV.no, tmpV.x, tmpV.y);
        }
        Geo_Element[] elements = new Geo_Element[gameManager.drawMembers.numMember];
        for (int i=0;i<gameManager.drawMembers.numMember;i++){
            Database.DrawMember tmpM=gameManager.drawMembers.members[i];
            int mode=TransitionInfo.getModeOfLink(tmpM);
            // Endpoints are found by vertex number, not by index. findGeoJoint gives null if no
            // joint has that number.
            elements[i]=new Geo_Element(tmpM.no,
                findGeoJoint(vertices, tmpM.startVertex.no),findGeoJoint(vertices, tmpM.endVertex.no),mode);
        }
        List<Geo_Support> supports=new List<Geo_Support>();
        for (int i=0;i<gameManager.drawVertices.numVertex;i++){
            Database.DrawVertex tmpV=gameManager.drawVertices.vertices[i];
            Geo_Element[] refElements=TransitionInfo.getSupportEles(tmpV, elements);
            // Vertices for which getSupportEles returns null get no Geo_Support.
            if(refElements==null) continue;
            int freeD2=TransitionInfo.getSupportFreeD(tmpV.supportType);
            Geo_Support tmpS = new Geo_Support(vertices[i], freeD2, refElements);
            supports.Add(tmpS);
        }

        List<Geo_JointForce> jForces=new List<Geo_JointForce>();
        foreach(var load in gameManager.drawVertices.loads){
            // Each joint load is split into components from magnitude paras[0] and angle paras[1]
            // in radians: cosine with code 1 and sine with code 2. Components that
            // MathTools.isEqualZero accepts are dropped, so paras {10, 0} adds only the code-1
            // force of 10.
            float value1 = load.paras[0]*Mathf.Cos(load.paras[1]);
            Geo_Joint refJoint = findGeoJoint(vertices, load.vertex.no);
            if(!MathTools.isEqualZero(value1)){
                Geo_JointForce jF=new Geo_JointForce(refJoint,1,value1);
                jForces.Add(jF);
            }
            value1 = load.paras[0]*Mathf.Sin(load.paras[1]);
            if(!MathTools.isEqualZero(value1)){
                Geo_JointForce jF=new Geo_JointForce(refJoint,2,value1);
                jForces.Add(jF);
            }
        }

        List<Geo_ElemLoad> eLoads=new List<Geo_ElemLoad>();
        foreach(var load in gameManager.drawMembers.loads){
            // findGeoEle returns null if no element has the load's member number, and that null is
            // passed into the load.
            Geo_ElemLoad eL=new Geo_ElemLoad(findGeoEle(elements, load.member.no),
                load.paras[1],load.paras[0]);
            eLoads.Add(eL);
        }

        sectionMethod=new SectionMethod(vertices, elements, supports.ToArray(),
                            jForces.ToArray(), eLoads.ToArray());
        
        //UI元素
        tab1Inputs=new InputField[2];
        for(int i=1;i<=2;i++)
            tab1Inputs[i-1]=transform.Find("Content1/Input"+i).GetComponent<InputField>();
        tab1Lbs=new Text[3];
        for(int i=1; i<=3;i++)
            tab1Lbs[i-1] = transform.Find("Content1/Label"+i).GetComponent<Text>();
        tab1List = transform.Find("Content1/Poplist").GetComponent<Dropdown>();
        tab1Bar = transform.Find("Content1/Scrollbar").GetComponent<Scrollbar>();
        tab2Lb = transform.Find("Content2/Label").GetComponent<Text>();
        //绘制线
        line = new VectorLine("SMLine", new List<Vector2>(0), gameManager.texture_genericLine, SettingParas.lineWidth);
        line.color = new Color(0,0,0,0.5f);
        //当前的线以及数据
        int currNo = gameManager.drawMembers.members[0].no;
        sectionArray = sectionMethod.searchSingleRod(currNo);
        tab1Inputs[0].text = currNo+"";
        tab1Inputs[1].text = ""+0.5;
        tab1Lbs[0].text = "距离左端"+gameManager.drawMembers.members[0].startVertex;
        // The default SectionInfo has solveElemNo 0, which makes freshSectionLine draw nothing, so
        // the normal member lines stay black.
        if(sectionArray.Count==0){
            tab1Lbs[1].text = "无";
            currentSection = new SectionInfo();
            tab1List.gameObject.SetActive(false);
            tab1Lbs[2].gameObject.SetActive(false);
            gameManager.drawMembers.membersLine.color = Color.black;
            gameManager.freshAllLines();
        }else{
            tab1Lbs[1].text = "";
            tab1List.options.Clear();
            for(int i=0;i<sectionArray.Count;i++){
                tab1List.options.Add(new Dropdown.OptionData("截面"+(i+1)));
            }
            tab1List.value = 0;
            tab1List.captionText.text = "截面1";
            tab1List.gameObject.SetActive(true);
            tab1Lbs[2].gameObject.SetActive(true);
            int[] currSection = sectionArray[0];
            currentSection = new SectionInfo(currNo, 0.5, currSection);
            // While a section is shown, freshSectionLine draws every member itself, so the normal
            // member lines are made transparent to avoid drawing them twice.
            gameManager.drawMembers.membersLine.color = new Color(0,0,0,0);
            gameManager.freshAllLines();
            //refresh Label
            tab1Lbs[2].text = "杆";
            // Lists the section's items from index 1 on, so a section {x, 3, 5, 7} shows
            // 杆(3)(5)(7).
            for(int j=1; j<currSection.Length;j++){
                tab1Lbs[2].text += "("+currSection[j]+")";
            }
        }
        // The listeners are added after the fields above are filled, so setting those values here
        // does not call the handlers.
        tab1Inputs[0].onValueChanged.AddListener(tab1Inputs1Changed);
        tab1Inputs[1].onValueChanged.AddListener(tab1Inputs2Changed);
        tab1Bar.onValueChanged.AddListener(tab1BarChanged);
        tab1List.onValueChanged.AddListener(tab1ListChanged);
	}
	
    
    //current only used in this script, it can be used in anywhere
    public static string OutputSectionEquation(SectionMethod smMethod, List<int[]> sectionArray, int n, double scalePos=0.5)
    {
        // Builds the tab-two text. n is 1-based into sectionArray, and loadTab2 always passes at
        // least 1. Every early return ends the text with a message that follows the support-force
        // part.
        SectionMethod.SectionMethodResult.isFirst = true;
        string retStr = string.Empty;
        if(smMethod.supportForces!= null){
            retStr+="含有基本支座,支座力为\n";
            retStr+= ConsoleSupportForces(smMethod.supportForces);
        }
        else{
            retStr+="非基本支座\n";
        }
        if(sectionArray.Count==0){
            retStr+="找不到截面";
            return retStr;
        }
        // For example, with 2 sections and n = 3, the text ends with the count message.
        if(sectionArray.Count<n){
            string superNumberOutput = string.Format ("只存在{0}个截面,请重新输入",sectionArray.Count);
            retStr += superNumberOutput;
            return retStr;
        }
        SectionMethod.SectionMethodResult[] results;
        // The static SectionMethodResult.indx is read after this call to choose one of three
        // layouts. 1 writes x and y equilibrium sums, 2 writes a moment sum, and any other value
        // writes a single-direction sum.
        List<SectionMethod.SectionMethodResult> output = smMethod.makeSolveEquations(sectionArray[n-1], out results, scalePos);
        if(results==null){
            retStr+="无结果,请输入荷载";
            return retStr;
        }
        if(SectionMethod.SectionMethodResult.indx == 1)
        {//method1
            // In every layout, results[0].no of 0 ends the text early with a zero-force message.
            if(results[0].no == 0)
            {//零杆
                retStr+="该杆件为零杆";
                return retStr;
            }
            foreach (SectionMethod.SectionMethodResult o in output)
            {
                retStr += o.outputOfForceEquation(1);
            }
            string tmpStr = string.Empty;
            tmpStr=string.Format("= Fx({0})+Fx({1})\n",sectionArray[n-1][1],sectionArray[n-1][2]);
            retStr+=tmpStr;
            // isFirst is reset before the y sum, as it was before the x sum, so both sums are
            // formatted from the same starting state.
            SectionMethod.SectionMethodResult.isFirst=true;
            foreach (SectionMethod.SectionMethodResult o in output)
            {
                retStr += o.outputOfForceEquation(2);
            }
            tmpStr=string.Format("= Fy({0})+Fy({1})\n",sectionArray[n-1][1],sectionArray[n-1][2]);
            retStr+=tmpStr;

            tmpStr=string.Format("∴ Fx={0:F2}\n   Fy={1:F2}\n∴  F={2:F2}",results[0].xForceValue,results[0].yForceValue,results[0].value);
            retStr+=tmpStr;
        }
        else if(SectionMethod.SectionMethodResult.indx == 2)
        {//method2
            if(results[0].no == 0)
            {//方程为0=0
                retStr+= "隔离体上荷载,杆件内力为0";
                return retStr;
            }
            string sum2 = string.Empty;
            foreach (SectionMethod.SectionMethodResult o in output)
            {
                sum2 += o.outputOfMomentEquation();
            }
            // A yForceValue of exactly 1 writes a plus sign before the unknown term, and any other
            // value writes a minus. xForceValue supplies the multiplier through RoundAbs.
            if(results[0].yForceValue==1)
                sum2+= string.Format("+F({0})*{1}", results[0].no, SectionMethod.SectionMethodResult.RoundAbs(results[0].xForceValue));
            else
                sum2+= string.Format("-F({0})*{1}", results[0].no, SectionMethod.SectionMethodResult.RoundAbs(results[0].xForceValue));
            sum2+=" = 0\n";
            sum2 += "∴  F = " + MathTools.round(results[0].value);
            retStr+=sum2;
        }else{
            if(results[0].no == 0)
            {//零杆
                retStr += "隔离体上无荷载，待求杆件内力为0";
                return retStr;
            }
            retStr+="局部坐标系单方向:\n";
            foreach (SectionMethod.SectionMethodResult o in output)
            {
                retStr += o.outputOfOneDirectionEquation();
            }
            retStr+="+F'y = 0\n";
            double roundYValue = SectionMethod.SectionMethodResult.RoundAbs(results[0].yForceValue);
            // The printed sign is the opposite of yForceValue's sign. 2.5 prints with a leading
            // minus, while -2.5 or 0 prints without one, and the number comes from RoundAbs.
            if(results[0].yForceValue<=0)
                retStr+="∴ F'y = " + roundYValue + "\n";
            else
                retStr+="∴ F'y = -" + roundYValue + "\n";
            retStr+="∴  F = "+ MathTools.round(results[0].value);
        }
        return retStr;
    }
    /// <summary>
    /// Joins each force's ToString in array order, with no separator.
    /// </summary>
    private static string ConsoleSupportForces(SectionMethod.SuppportForce[] supportForces){
        string str=string.Empty;
        foreach(var f in supportForces){
            str+= f.ToString();
        }
        return str;
    }

//========另外Section 计算并不改变原有的geo.数据
    public static Geo_Joint findGeoJoint(Geo_Joint[] vs, int no){
        // Linear search that returns the first joint with the number, or null if none has it.
        // findGeoEle does the same for elements.
        foreach(var v in vs){
            if(v.no==no)
                return v;
        }
        return null;
    }
    public static Geo_Element findGeoEle(Geo_Element[] eles, int no){
        foreach(var e in eles){
            if(e.no==no)
                return e;
        }
        return null;
    }


//==============class to store
    class SectionInfo{
        /// <summary>
        /// 0 means no section is shown, and freshSectionLine then draws nothing.
        /// </summary>
        public int solveElemNo;
        /// <summary>
        /// Cut position along the solved member, from 0 at its start vertex to 1 at its end. The
        /// handlers clamp input to that range before it reaches here.
        /// </summary>
        public float scalePos;

        /// <summary>
        /// Fractions of the solved member that bound the gap drawn at the cut, set by
        /// setDrawScalePos.
        /// </summary>
        public float drawLeftPos;
        public float drawRightPos;

        /// <summary>
        /// Items from index 2 on of a section array. The field is null after the no-argument
        /// constructor until a section is set.
        /// </summary>
        public int[] elemNos;

        public SectionInfo(){
            solveElemNo=0;
            scalePos = 0.5f;
        }
        /// <summary>
        /// resultArray needs at least 2 items; otherwise the new array length is negative and this
        /// throws.
        /// </summary>
        public SectionInfo(int elemNo, double scale, int[] resultArray){
            solveElemNo = elemNo;
            scalePos = (float)scale;
            setDrawScalePos();
            elemNos = new int[resultArray.Length-2];
            for(int i=2;i<resultArray.Length;i++){
                elemNos[i-2] = resultArray[i];
            }
        }

        public void setSectionInfo(double scale, int[] resultArray){
            scalePos = (float)scale;
            setDrawScalePos();
            elemNos = new int[resultArray.Length-2];
            for(int i=2;i<resultArray.Length;i++){
                elemNos[i-2] = resultArray[i];
            }
        }
        /// <summary>
        /// Replaces only the element list, so solveElemNo and the positions keep their values.
        /// </summary>
        public void setSectionInfo(int[] resultArray){
            elemNos = new int[resultArray.Length-2];
            for(int i=2;i<resultArray.Length;i++){
                elemNos[i-2] = resultArray[i];
            }
        }
        public void setScalePos(float scale){
            scalePos = scale;
            setDrawScalePos();
        }

        /// <summary>
        /// Checks the solved member first, so the result is true for it even if elemNos does not
        /// list it. elemNos must not be null when this reaches the loop.
        /// </summary>
        public bool isContainsElem(int no){
            if(solveElemNo == no) return true;
            for(int i=0;i<elemNos.Length;i++){
                if(elemNos[i] == no)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Places a 0.2-wide gap centred on scalePos, narrowed to 0.1 and kept inside 0..1 near the
        /// ends. For example, 0.5 gives 0.4..0.6, 0.05 gives 0..0.1 and 0.95 gives 0.9..1.0.
        /// </summary>
        public void setDrawScalePos(){//和原程序的写法有关
            if(scalePos<0.1f){
                drawLeftPos = 0;      drawRightPos = 0.1f;
                return;
            }else if(scalePos>0.9f){
                drawLeftPos = 0.9f;   drawRightPos = 1.0f;
                return;
            }else{
                drawLeftPos = scalePos - 0.1f;
                drawRightPos = scalePos + 0.1f;
                return;
            }
        }
    }

//=======loadTab

    public void loadTab2(bool value){
        // Runs only when tab two is switched on. The position text is clamped to 0..1, so "1.7"
        // becomes 1, and unreadable text falls back to 0.5. The section number is the dropdown
        // index plus 1.
        if(value){
            int n = tab1List.value + 1;
            float v; 
            if(float.TryParse(tab1Inputs[1].text,out v)){
                if(v <0){v = 0;}
                else if(v>1) {v = 1;}
            }else{
                v = 0.5f;
            }
            tab2Lb.text = OutputSectionEquation(sectionMethod, sectionArray, n, v);
        }
    }
    void tab1Inputs1Changed(string valueStr){
        int n = 0;
        // For a valid number of an existing member, the section list is rebuilt first. Then the
        // position text is reapplied and section 0 is selected, so currentSection's positions and
        // elemNos match the new member before Update draws again.
        if(int.TryParse(valueStr, out n)){
            Database.DrawMember match = gameManager.drawMembers.findMember(n);
            if(match != null){
                tab1Lbs[0].text = "距离左端"+match.startVertex;
                whenElemNoChange(n);
                // Becomes 0 when the member has no section, which hides the overlay.
                currentSection.solveElemNo = sectionArray.Count==0 ? 0 : n;
                tab1Inputs2Changed(tab1Inputs[1].text);
                if(sectionArray.Count>0)
                    tab1ListChanged(0);
            }else{
                // Bad input clears the overlay and restores the normal member lines until a valid
                // number is entered.
                smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
                currentSection.solveElemNo = 0;
                gameManager.drawMembers.membersLine.color = Color.black;
                gameManager.freshAllLines();
            }
        }else{
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
            currentSection.solveElemNo = 0;
            gameManager.drawMembers.membersLine.color = Color.black;
            gameManager.freshAllLines();
        }
    }
    private void whenElemNoChange(int elemNo){//刷新元素的数量和列表
        // Replaces sectionArray and rebuilds the dropdown and labels. The caller is left to update
        // currentSection.
        sectionArray = sectionMethod.searchSingleRod(elemNo);
        Database.DrawMember dm = gameManager.drawMembers.findMember(elemNo);
        if(dm!=null){
            tab1Lbs[0].text = "距离左端"+dm.startVertex;
        }
        if(sectionArray.Count==0){
            tab1Lbs[1].text = "无";
            tab1List.gameObject.SetActive(false);
            tab1Lbs[2].gameObject.SetActive(false);
            gameManager.drawMembers.membersLine.color = Color.black;
            gameManager.freshAllLines();
        }else{
            tab1Lbs[1].text = "";
            tab1List.options.Clear();
            for(int i=0;i<sectionArray.Count;i++){
                tab1List.options.Add(new Dropdown.OptionData("截面"+(i+1)));
            }
            tab1List.value = 0;
            tab1List.captionText.text = "截面1";
            tab1List.gameObject.SetActive(true);
            tab1Lbs[2].gameObject.SetActive(true);
            int[] currSection = sectionArray[0];
            tab1Lbs[2].text = "杆";
            for(int j=1; j<currSection.Length;j++){
                tab1Lbs[2].text += "("+currSection[j]+")";
            }
            gameManager.drawMembers.membersLine.color = new Color(0,0,0,0);
            gameManager.freshAllLines();
        }
    }
    void tab1Inputs2Changed(string valueStr){
        float v = 0;
        // Clamps to 0..1 and copies the value onto the scrollbar. isInputChange is true only when
        // the bar value really changes, because only then does the bar call tab1BarChanged, which
        // must not write back into the field being edited.
        if(float.TryParse(valueStr, out v)){
            if(v <0){v = 0;}
            else if(v>1) {v = 1;}
            isInputChange = tab1Bar.value != v;
            tab1Bar.value = v;
            currentSection.setScalePos(v);
        }else{
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "输入数据有误，请修改");
        }
    }
    void tab1BarChanged(float value){
        // Bar moves made by the user copy the rounded value into the text field, which runs
        // tab1Inputs2Changed. Moves caused by that field are ignored, and the flag is cleared 0.1
        // s later.
        if(!isInputChange){
            tab1Inputs[1].text = MathTools.round(value);
            currentSection.setScalePos(value);
        }
        else{
            // Invoke finds the method by its name string, so renaming setInputChangeFalse breaks
            // this call without a compile error.
            Invoke("setInputChangeFalse", 0.1f);
        }
    }
    void tab1ListChanged(int value){
        // value indexes sectionArray directly. Only the element list changes, and the cut position
        // stays the same.
        int[] currSection = sectionArray[value];
        currentSection.setSectionInfo(currSection);
        //refresh Label
        tab1Lbs[2].text = "杆";
        for(int j=1; j<currSection.Length;j++){
            tab1Lbs[2].text += "("+currSection[j]+")";
        }
    }

    void setInputChangeFalse(){
        isInputChange = false;
    }

//========================
	void Update () {
        // The overlay is rebuilt every frame from the current vertex screenPos values, so it
        // follows them as they change.
        freshSectionLine();
    }
    void freshSectionLine(){
        line.Resize(0);
        if(currentSection.solveElemNo==0)
            line.Draw();
        else{
            // Reserves 2 points per member plus 4 for each cut member, counting the solved member
            // together with elemNos.
            line.Resize(gameManager.drawMembers.numMember*2 + (currentSection.elemNos.Length+1)*4);
            int i=0;
            // Each member outside the section adds one full segment. Each cut member adds two
            // segments with a gap: between drawLeftPos and drawRightPos on the solved member, and
            // between 0.4 and 0.6 on the others. For example, a solved member from (0,0) to
            // (100,0) at 0.4..0.6 gives (0,0)-(40,0) and (60,0)-(100,0).
            for(int j=0; j<gameManager.drawMembers.numMember; j++){
                Database.DrawMember tmpMem = gameManager.drawMembers.members[j];
                if(currentSection.isContainsElem(tmpMem.no)){
                    if(currentSection.solveElemNo==tmpMem.no){
                        line.points2[i++] = tmpMem.startVertex.screenPos;
                        line.points2[i++] = tmpMem.startVertex.screenPos+(tmpMem.endVertex.screenPos-tmpMem.startVertex.screenPos)*currentSection.drawLeftPos;
                        line.points2[i++] = tmpMem.startVertex.screenPos+(tmpMem.endVertex.screenPos-tmpMem.startVertex.screenPos)*currentSection.drawRightPos;
                        line.points2[i++] = tmpMem.endVertex.screenPos;
                    }else{
                        line.points2[i++] = tmpMem.startVertex.screenPos;
                        line.points2[i++] = tmpMem.startVertex.screenPos+(tmpMem.endVertex.screenPos-tmpMem.startVertex.screenPos)*0.4f;
                        line.points2[i++] = tmpMem.startVertex.screenPos+(tmpMem.endVertex.screenPos-tmpMem.startVertex.screenPos)*0.6f;
                        line.points2[i++] = tmpMem.endVertex.screenPos;
                    }

                }else{
                    line.points2[i++] = tmpMem.startVertex.screenPos;
                    line.points2[i++] = tmpMem.endVertex.screenPos;
                }
            }
        }
        line.Draw();
    }
    void OnDestroy(){
        // The member lines go back to black whether or not a section was shown.
        gameManager.drawMembers.membersLine.color = Color.black;
        gameManager.freshAllLines();
        // On the rejected path, line was never created, so the method returns before it touches
        // line.
        if(isNullMember){
            smallWindowCtrl.setLabel(SmallWindowState.Alert, "无法解答此结构");
            return;
        }
        line.Resize(0);
        line.Draw();
        VectorLine.Destroy(ref line);
    }


}
